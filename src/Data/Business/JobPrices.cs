using System;

namespace ALTENOR.Data.Business
{
    /// <summary>One price layer of a quote; building and door parts stay apart because markups treat them differently.</summary>
    [Serializable]
    public class JobPrices
    {
        private BuildingMarkup jobMarkup;
        private string companyName;
        private decimal buildingPrice;
        private decimal doorsPrice;

        /// <summary>The markup of this layer; null means the layer adds nothing.</summary>
        public BuildingMarkup JobMarkup
        {
            get { return this.jobMarkup; }
            set { this.jobMarkup = value; }
        }

        /// <summary>The company that charges this layer's price.</summary>
        public string CompanyName
        {
            get { return this.companyName; }
            set { this.companyName = value; }
        }

        public decimal BuildingPrice
        {
            get { return this.buildingPrice; }
            set { this.buildingPrice = value; }
        }

        public decimal DoorsPrice
        {
            get { return this.doorsPrice; }
            set { this.doorsPrice = value; }
        }

        /// <summary>The whole price of this layer.</summary>
        public decimal Price
        {
            get { return this.buildingPrice + this.doorsPrice; }
        }
    }
}
