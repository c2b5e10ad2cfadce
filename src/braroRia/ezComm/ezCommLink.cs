/*
 * Serializes use of one shared SafeSerialPort with a one-slot semaphore. ReservePort takes the
 * slot and opens the port, ReleasePort closes it and frees the slot, and IsolatedRequest wraps a
 * single exchange between the two. Request alone assumes the caller already holds the port. The
 * caller must assign ssp first: while it is null, ReservePort returns true without taking the
 * semaphore and ReleasePort does nothing. The static port helpers match those of ezBox.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.Threading;

using braroRia.ezDico;
using braroRia.Lib.Communication.ezSerialPort;
using System.Management;

namespace braroRia.ezComm
{
    public class ezCommLink
    {
        /// <summary>
        /// Default wait in milliseconds for ReservePort and IsolatedRequest.
        /// </summary>
        const int maxPortWait = 200;

        /// <summary>
        /// Created with count 1, so one holder at a time. A Semaphore has no thread owner, so any
        /// thread may release it.
        /// </summary>
        Semaphore commSema;

        /// <summary>
        /// Must be set before any reservation or request. It is opened and closed only by
        /// ReservePort and ReleasePort.
        /// </summary>
        public SafeSerialPort ssp;
        ezRequestBuilder protocol;

        byte sessionId;


        public ezCommLink()
        {
            commSema = new Semaphore(1, 1);
            sessionId = 0;
        }

        /// <summary>
        /// Takes the semaphore, then opens the port; false when the wait times out after maxWait
        /// ms, and the port is then neither reserved nor opened. If Open throws, the semaphore is
        /// given back before the exception goes on.
        /// </summary>
        public bool ReservePort(int maxWait = maxPortWait)
        {
            if (ssp != null)
            {
                if (!commSema.WaitOne(maxWait))
                {
                    return false;
                }

                if (!ssp.IsOpen)
                {
                    try
                    {
                        ssp.Open();
                    }
                    catch
                    {
                        commSema.Release();
                        throw;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Closes the port and frees the slot. Call it once per successful ReservePort. Releasing
        /// while the slot is already free throws SemaphoreFullException, since the maximum count is
        /// 1.
        /// </summary>
        public void ReleasePort()
        {
            if (ssp != null)
            {
                if (ssp.IsOpen)
                {
                    ssp.Close();
                }
                commSema.Release();
            }
        }

        /// <summary>
        /// Returns null when the port cannot be reserved within maxPortWait. Otherwise it does one
        /// exchange, then closes the port, so each call reopens it.
        /// </summary>
        public ezRequestTrame IsolatedRequest(ezRequestTrame request)
        {
            if (!ReservePort(maxPortWait))
            {
                return null;
            }
            ezRequestTrame response = Request(request);
            ReleasePort();

            return response;
        }

        /// <summary>
        /// Takes no reservation, so the caller must hold the port through ReservePort. Every
        /// request goes through manageGetRequest, whatever its kind.
        /// </summary>
        public ezRequestTrame Request(ezRequestTrame request)
        {
            ezRequestTrame resp = ezRequestBuilder.manageGetRequest(ssp, request);
            return resp;
        }


        /// <summary>
        /// Same WMI search as ezBox.SearchUsbBoxPort: it collects the DeviceID of ports with the
        /// fixed Description and returns their count.
        /// </summary>
        public static int SearchUsbBoxPort(out List<string> portNameList)
        {
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * from WIN32_SerialPort"))
            using (ManagementObjectCollection queryObjs = searcher.Get())
            {
                portNameList = new List<string>();
                string devName;
                foreach (ManagementObject queryObj in queryObjs)
                {
                    devName = (string)queryObj.GetPropertyValue("Description");

                    if (devName == "STMicroelectronics Virtual COM Port")
                    {
                        portNameList.Add((string)queryObj.GetPropertyValue("DeviceID"));
                    }
                    queryObj.Dispose();
                }
            }

            return portNameList.Count;
        }

        /// <summary>
        /// Same as ezBox.initPort: it returns an unopened port at 57600 8N1 with no handshake, or
        /// null if setup throws.
        /// </summary>
        public static SerialPort initPort(string portName)
        {
            try
            {
                SerialPort sp = new SerialPort(portName);
                if (sp.IsOpen)
                {
                    sp.Close();
                }

                sp.BaudRate = 57600;
                sp.Parity = Parity.None;
                sp.StopBits = StopBits.One;
                sp.DataBits = 8;
                sp.Handshake = Handshake.None;

                return sp;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
