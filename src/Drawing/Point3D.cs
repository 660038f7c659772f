namespace ALTENOR.Drawing
{
    /// <summary>
    /// A point of the scene, in metres: X runs along the front wall from the left wall, Y runs from
    /// the front wall to the back wall, and Z is the height above the floor.
    /// </summary>
    public struct Point3D
    {
        public double X;
        public double Y;
        public double Z;

        public Point3D(double x, double y, double z)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }
    }
}
