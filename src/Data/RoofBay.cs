using System;

namespace ALTENOR.Data
{
    /// <summary>
    /// A bay of the roof between two frames; it holds the front and back wall bays, which share its width.
    /// </summary>
    [Serializable]
    public class RoofBay
    {
        private readonly SideWallBay frontBay;
        private readonly SideWallBay backBay;
        private Building building;
        private double width;

        public RoofBay(double width)
        {
            this.width = width;
            this.frontBay = new SideWallBay(this, Side.Front);
            this.backBay = new SideWallBay(this, Side.Back);
        }

        public Building Building
        {
            get { return this.building; }
            internal set { this.building = value; }
        }

        public SideWallBay FrontBay
        {
            get { return this.frontBay; }
        }

        public SideWallBay BackBay
        {
            get { return this.backBay; }
        }

        /// <summary>
        /// A change is reported by both side wall bays.
        /// </summary>
        public double Width
        {
            get { return this.width; }
            set
            {
                if (this.width == value)
                {
                    return;
                }
                this.width = value;
                this.frontBay.RaiseWidthChanged();
                this.backBay.RaiseWidthChanged();
                if (this.building != null)
                {
                    this.building.NotifyChanged();
                }
            }
        }
    }
}
