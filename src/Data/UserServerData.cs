using System;
using System.Collections.Generic;
using ALTENOR.Data.Business;

namespace ALTENOR.Data
{
    /// <summary>
    /// Data the server hands out for one user at login: the sales person the user's new jobs
    /// belong to, and the door models and accessory types the user may choose from.
    /// </summary>
    [Serializable]
    public class UserServerData
    {
        private PersonnelT salesPerson;
        private List<DoorModel> doorModels = new List<DoorModel>();
        private List<AccessoryType> accessoryTypes = new List<AccessoryType>();

        /// <summary>
        /// The user when the user is personnel, or the customer's sales person when the user
        /// is a customer.
        /// </summary>
        public PersonnelT SalesPerson
        {
            get { return this.salesPerson; }
            set { this.salesPerson = value; }
        }

        public List<DoorModel> DoorModels
        {
            get { return this.doorModels; }
            set { this.doorModels = value; }
        }

        public List<AccessoryType> AccessoryTypes
        {
            get { return this.accessoryTypes; }
            set { this.accessoryTypes = value; }
        }
    }
}
