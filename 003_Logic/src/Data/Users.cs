/*
 * Declares the sign-in tables: roles, the devices registered to a customer, and the session GUIDs
 * issued to a customer, each tied to its customer only by CustomerID.
 */
using System;

namespace Logic.Data
{
    // Sign-in records of the customers.
    public partial class Role
    {
        public int RoleID { get; set; }
        public string Name { get; set; }
    }

    public partial class Device
    {
        public int DeviceID { get; set; }
        public int CustomerID { get; set; }
        /// <summary>
        /// DeviceGuid identifies the device apart from the numeric key. Enabled lets a device be
        /// turned off without deleting its row.
        /// </summary>
        public Guid DeviceGuid { get; set; }
        public string DeviceName { get; set; }
        public bool Enabled { get; set; }
        public DateTime CreatedOn { get; set; }
    }

    public partial class SessionGUID
    {
        public int SessionGUIDID { get; set; }
        public int CustomerID { get; set; }
        public Guid GUID { get; set; }
        public DateTime CreatedOn { get; set; }
    }
}
