/*
 * Collects facts about the running user and the machine's network identity. The owner, domain-name
 * and DNS-suffix helpers catch every exception, log it with Log.LogWarning and return a fallback
 * instead of throwing: the environment's domain and user, an empty string, or the suffixes
 * gathered so far. Is64BitOS has no such handling and just reports
 * Environment.Is64BitOperatingSystem.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Security.Principal;

namespace Intel.RemoteMonitoring.Tools
{
    //system helpers for the agent
    public static class Tools
    {
        //return "DOMAIN\user" of the process owner (only the current process is ever asked)
        public static string GetOwnerByProcessID(int pid)
        {
            try
            {
                WindowsIdentity identity = WindowsIdentity.GetCurrent();
                if (identity != null && !string.IsNullOrEmpty(identity.Name))
                {
                    return identity.Name;
                }
            }
            catch (Exception ex)
            {
                Log.LogWarning("GetOwnerByProcessID Exception: " + ex.Message);
            }
            // Reached when the identity is null, its name is empty, or getting it threw.
            return Environment.UserDomainName + "\\" + Environment.UserName;
        }

        public static bool Is64BitOS()
        {
            return Environment.Is64BitOperatingSystem;
        }

        //return network domain name of this machine, "" if none
        public static string GetNetworkDomainName()
        {
            try
            {
                // A null DomainName becomes "", so callers see "" both for no domain and for a
                // failure.
                return IPGlobalProperties.GetIPGlobalProperties().DomainName ?? "";
            }
            catch (Exception ex)
            {
                Log.LogWarning("GetNetworkDomainName Exception: " + ex.Message);
                return "";
            }
        }

        //return DNS suffixes of all network interfaces
        public static List<string> GetDNSSuffixes()
        {
            // Created before the try, so a failure partway through still returns the entries added
            // before it.
            List<string> suffixes = new List<string>();
            try
            {
                foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                {
                    // One entry per interface in enumeration order; equal suffixes from several
                    // interfaces are all kept.
                    suffixes.Add(ni.GetIPProperties().DnsSuffix);
                }
            }
            catch (Exception ex)
            {
                Log.LogWarning("GetDNSSuffixes Exception: " + ex.Message);
            }
            return suffixes;
        }
    }
}
