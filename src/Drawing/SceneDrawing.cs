using System.Collections.Generic;
using ALTENOR.Presentation;

namespace ALTENOR.Drawing
{
    /// <summary>
    /// The 3D scene of a job: the edges that the drawing creators add and the view draws. A new scene is
    /// made each time the job changes, so it only ever grows.
    /// </summary>
    public class SceneDrawing
    {
        private List<Edge> edges = new List<Edge>();

        // The creators are handed each building themselves, so the job is not kept.
        public SceneDrawing(JobPresentation jobPresentation)
        {
        }

        public IList<Edge> Edges
        {
            get { return this.edges.AsReadOnly(); }
        }

        public void AddEdge(Point3D start, Point3D end)
        {
            this.edges.Add(new Edge(start, end));
        }
    }
}
