/*
 * Holds license details behind read-only properties and screens license keys. A key whose first
 * character is '*' is rejected at once, and any other key is passed to CheckLicenseKeyCore. It can
 * also pull a license XML fragment out of a .dat file that sits beside the program's assembly,
 * reading from a fixed byte offset.
 */
using System;
using System.IO;
using System.Reflection;
using System.Management;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace ChartCapture
{
	partial class LicenseInfo 
	{
		/// <summary>
		/// Public keys kept as constants: one is a Base64 blob, and the other is an RSA key in the
		/// XML form that RSA.FromXmlString reads.
		/// </summary>
		const string EcdsaPublicKeyBase64 =
@"RUNTMzAAAADVBVdKtHQqQHnrH6qsfOkRlvsgvAr4hbymankKs1HXldddIB3lA1Hkab4FfLyky31OFztEZgtND" +
@"9F3tLvWJBhR6kBHDQadV9OyliqAYW9WB8TYKBVKDsNG9+gBveCuEGs=";

		const string RsaPublicKeyXml =
@"<RSAKeyValue><Modulus>t1gyL6JiwSnHxCgvH34yq8RtEe7RcFw1yacipCud4kL/pCvjmsuUJ/oPklpKS2OLEnzYsiNZs+kH" +
@"YgV+8vHqRMMnbRwedcbfgNyzeyLb/UBMtvSpF8B/NLpwCVfsfzH8D7ZTgmO4Tgmr1I0qbHEJdiuIKZzWLnhf9zmttZCnJcmL" +
@"OqwHfwSkPEAmBWOP8oC3Tj/mGywnmSd1B5uMz2EulUHJdWDzfmu7/08lQyrFT0fRB3GQB+hqqY1HBvbLhbxoE4OSi7m3BOC8" +
@"v0UPqgix52GNQHu7JLC71TQshLrdyFa437loej6817v7nt1KszxsIGOV9wQ6D4P72ovZcRhrnQ==</Modulus><Exponent>" +
@"AQAB</Exponent></RSAKeyValue>";

		/// <summary>
		/// Names of the XML elements that make up a license.
		/// </summary>
		const string LicenseElement = "License";
		const string TypeElement = "Type";
		const string DateOfIssueElement = "DateOfIssue";
		const string ValidUntilElement = "ValidUntil";
		const string LicenseeElement = "Licensee";
		const string NameElement = "Name";
		const string EMailElement = "EMail";
		const string ExtraDataElement = "ExtraData";

		string licenseType;
		string dateOfIssue;
		string validUntil;
		string licenseeName;
		string licenseeEmail;
		string extraData;

		public LicenseInfo()
		{
		}

		public string LicenseType
		{
			get
			{
				return licenseType;
			}
		}
		public string DateOfIssue
		{
			get
			{
				return dateOfIssue;
			}
		}
		public string ValidUntil
		{
			get
			{
				return validUntil;
			}
		}
		public string LicenseeName
		{
			get
			{
				return licenseeName;
			}
		}
		public string LicenseeEmail
		{
			get
			{
				return licenseeEmail;
			}
		}
		public string ExtraData
		{
			get
			{
				return extraData;
			}
		}

		/// <summary>
		/// The key must be non-null and non-empty, because its first character is read before
		/// anything else.
		/// </summary>
		public bool ValidateLicenseKey(string licenseKey)
		{
			if (licenseKey[0] == '*')
			{
				// GC.KeepAlive keeps this instance reachable up to this point on both branches.
				GC.KeepAlive(this);
				return false;
			}
			else
			{
				GC.KeepAlive(this);
				return CheckLicenseKeyCore(licenseKey);
			}
		}

		string ReadLicenseFromDataFile()
		{
			// The data file has the assembly's name with a .dat extension and sits in the same
			// folder, e.g. "App.exe" gives "App.dat".
			string tm = GetType().Assembly.Location;
			byte[] bytes = File.ReadAllBytes(
				Path.Combine(
				 Path.GetDirectoryName(tm),
				Path.GetFileNameWithoutExtension(tm) + ".dat"));
			const int block0 = 30599;
			int k = bytes.Length - block0;
			const int itsLength = 4096;
			// The read is capped at 4096 bytes or the bytes left after the fixed offset, whichever
			// is smaller, and those bytes are decoded as UTF-16.
			int l = Math.Min(itsLength, k);
			string S = System.Text.Encoding.Unicode.GetString(bytes, block0, l);
			// When no closing tag is found, the result is an empty string rather than a partial
			// fragment.
			int endPos = S.IndexOf("</License>");
			if (endPos < 0)
			{
				GC.KeepAlive(this);
				return string.Empty;
			}
			// Adding 10, the length of "</License>", keeps the closing tag, so a tag found at
			// index 200 yields a 210-character string.
			string result = S.Substring(0, endPos + 10);
			GC.KeepAlive(this);
			return result;
		}

		bool CheckLegacyKey(string licenseKey)
		{
			return false;
		}
	}
}
