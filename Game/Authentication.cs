/*
 * On Start, records in MacAddress the hardware address of the fastest network interface whose
 * address string has at least 12 characters, or an empty string if no interface qualifies; every
 * interface found is logged.
 */
using UnityEngine;
using System.Net.NetworkInformation;

public class Authentication : MonoBehaviour {

	public string MacAddress;

	void Start () {
		MacAddress = GetMacAddress();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	string GetMacAddress() 
	{
		string macAddresses = string.Empty;
		long highestSpeed = -1;
		foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces()) 
		{	
			
			Debug.Log("Found MAC Address: " + nic.GetPhysicalAddress().ToString() + " Type: " + nic.NetworkInterfaceType);
			string tempMac = nic.GetPhysicalAddress().ToString();

			// The comparison is strictly greater, so on equal speeds the earlier interface is
			// kept; starting at -1 lets an interface reporting speed 0 still win.
			if(nic.Speed > highestSpeed &&
			   !string.IsNullOrEmpty(tempMac) &&
			   tempMac.Length >= 12)
			{
				Debug.Log("New Max Speed = " + nic.Speed + ", MAC: " + tempMac);
				highestSpeed = nic.Speed;
				macAddresses = tempMac;
			}
		}
		return macAddresses;
	}
}
