/*
 * Keeps one shared registry of devices keyed by MAC address, holding each in a dictionary for
 * lookup and in a BindingList handed out for data binding; getInstance creates the instance on
 * first use.
 */
using System.Collections.Generic;
using System.ComponentModel;
namespace IPToolLite
{
    class CSystem
    {
        Dictionary<string, CDeviceInfo> DeviceInfoCollection = new Dictionary<string, CDeviceInfo>();
        BindingList<CDeviceInfo> deviceList = new BindingList<CDeviceInfo>();
        static CSystem m_system;

        protected
        CSystem()
        {
        }

        public static
        CSystem getInstance()
        {
            if (m_system == null)
            {
                m_system = new CSystem();
            }

            return m_system;
        }

        public void Add(string Mac,CDeviceInfo device)
        {
            // The dictionary is added to first, so a duplicate MAC throws ArgumentException before
            // the list gets a second entry.
            DeviceInfoCollection.Add(Mac, device);
            deviceList.Add(device);
        }

        public BindingList<CDeviceInfo> deviceInfo()
        {
            // Returns the list itself, so devices added later appear to anything bound to it.
            return deviceList;
        }

        public bool Contains(string Mac)
        {
            bool result=false;
                 if (DeviceInfoCollection.ContainsKey(Mac))
                 {
                     result = true;
                 }

            return result;
        }

        public CDeviceInfo deviceDirectory(string Mac)
        {
            CDeviceInfo result = null;

                     if (DeviceInfoCollection.TryGetValue(Mac, out result))
                     {
                         return result;
                     }

            return null;
        }
    }
}
