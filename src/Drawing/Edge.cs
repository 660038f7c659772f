namespace ALTENOR.Drawing
{
    /// <summary>A straight line of the scene between two points.</summary>
    public struct Edge
    {
        public Point3D Start;
        public Point3D End;

        public Edge(Point3D start, Point3D end)
        {
            this.Start = start;
            this.End = end;
        }
    }
}
