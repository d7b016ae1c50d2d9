// Stand-in for the AppSales SDK's AppSalesSDK component (the SDK is not here).
using System;
using System.Security.Cryptography;
using System.Text;

public class AppSalesSDK : UnityEngine.MonoBehaviour
{
	// This device's OpenUDID: 40 hex digits, the same on every run on this machine.
	public string GetOpenUDID()
	{
		byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
		return Convert.ToHexString(hash).ToLowerInvariant();
	}
}
