using UnityEngine;
using System.Globalization;

public class CountryCode {

	// device country, two lower-case letters ("in", "us"...); empty when unknown
	public string getCountryCode()
	{
		RegionInfo region = RegionInfo.CurrentRegion;
		if(region.TwoLetterISORegionName == "IV") {
			return string.Empty;
		}
		return region.TwoLetterISORegionName.ToLower();
	}
}
