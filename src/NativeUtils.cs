/*
 * Turns device identifier strings into NativeDeviceType values through a fixed lookup table;
 * identifiers not in the table give None.
 */
using UnityEngine;
using System.Collections.Generic;

public static class NativeUtils
{

	/// <summary>
	/// After iPhone = 1, each member counts up by one in declaration order, so iPhone3G is 2, iPad
	/// is 11 and iPod6 is 25. Native.getDeviceType returns these ints, so reordering or inserting
	/// members changes what existing numbers mean.
	/// </summary>
	public enum NativeDeviceType 
	{
		Empty	=-1,
		None	= 0,
		iPhone	= 1,
		iPhone3G,
		iPhone3GS,
		iPhone4,
		iPhone4S,
		iPhone5,
		iPhone5C,
		iPhone5S,		
		iPhone6,
		iPhone6Plus,
		iPad ,
		iPad2 ,
		iPad3rd ,
		iPad4th ,
		iPadAir ,
		iPadAir2,
		iPadMini  ,
		iPadMini2 ,
		iPadMini3 ,
		iPod1	 ,
		iPod2	 ,
		iPod3	 ,
		iPod4	 ,
		iPod5	 ,
		iPod6	 ,
	
	}

	/// <summary>
	/// Several identifiers can share one type; "iPhone3,1" through "iPhone3,3" all give iPhone4.
	/// Keys must be unique, because a repeated key makes the collection initializer throw when the
	/// class is first used. Lookups are exact and case-sensitive.
	/// </summary>
	static Dictionary<string, NativeDeviceType> s_deviceMap = new Dictionary<string, NativeDeviceType>(){
		{	"iPhone1,1" , NativeDeviceType.iPhone	},
		{	"iPhone1,2" , NativeDeviceType.iPhone3G	},
		{	"iPhone2,1" , NativeDeviceType.iPhone3GS	},
		{	"iPhone3,1" , NativeDeviceType.iPhone4	},
		{	"iPhone3,2" , NativeDeviceType.iPhone4	},
		{	"iPhone3,3" , NativeDeviceType.iPhone4	},
		{	"iPhone4,1" , NativeDeviceType.iPhone4S	},
		{	"iPhone5,1" , NativeDeviceType.iPhone5	},
		{	"iPhone5,2" , NativeDeviceType.iPhone5	},
		{	"iPhone5,3" , NativeDeviceType.iPhone5C	},
		{	"iPhone5,4" , NativeDeviceType.iPhone5C	},
		{	"iPhone6,1" , NativeDeviceType.iPhone5S	},
		{	"iPhone6,2" , NativeDeviceType.iPhone5S	},
		{	"iPhone7,2" , NativeDeviceType.iPhone6	},
		{	"iPhone7,1" , NativeDeviceType.iPhone6Plus	},
		
		{	"iPad1,1" , NativeDeviceType.iPad	},
		{	"iPad2,1" , NativeDeviceType.iPad2	},
		{	"iPad2,2" , NativeDeviceType.iPad2	},
		{	"iPad2,3" , NativeDeviceType.iPad2	},
		{	"iPad2,4" , NativeDeviceType.iPad2	},
		{	"iPad3,1" , NativeDeviceType.iPad3rd	},
		{	"iPad3,2" , NativeDeviceType.iPad3rd	},
		{	"iPad3,3" , NativeDeviceType.iPad3rd	},
		{	"iPad3,4" , NativeDeviceType.iPad4th	},
		{	"iPad3,5" , NativeDeviceType.iPad4th	},
		{	"iPad3,6" , NativeDeviceType.iPad4th	},
		{	"iPad4,1" , NativeDeviceType.iPadAir	},
		{	"iPad4,2" , NativeDeviceType.iPadAir	},
		{	"iPad4,3" , NativeDeviceType.iPadAir	},
		{	"iPad5,3" , NativeDeviceType.iPadAir2	},
		{	"iPad5,4" , NativeDeviceType.iPadAir2	},
		{	"iPad2,5" , NativeDeviceType.iPadMini	},
		{	"iPad2,6" , NativeDeviceType.iPadMini	},
		{	"iPad2,7" , NativeDeviceType.iPadMini	},
		{	"iPad4,4" , NativeDeviceType.iPadMini2	},
		{	"iPad4,5" , NativeDeviceType.iPadMini2	},
		{	"iPad4,6" , NativeDeviceType.iPadMini2	},
		{	"iPad4,7" , NativeDeviceType.iPadMini3	},
		{	"iPad4,8" , NativeDeviceType.iPadMini3	},
		{	"iPad4,9" , NativeDeviceType.iPadMini3	},
																
		{	"iPod1,1" , NativeDeviceType.iPod1	},
		{	"iPod2,1" , NativeDeviceType.iPod2	},
		{	"iPod3,1" , NativeDeviceType.iPod3	},
		{	"iPod4,1" , NativeDeviceType.iPod4	},
		{	"iPod5,1" , NativeDeviceType.iPod5	},
		{	"iPod7,1" , NativeDeviceType.iPod6	}
	};

	public static NativeDeviceType GetDeviceType( string _deviceName )
	{
		// Unknown or differently spelled names give None, never Empty; a null name throws from
		// ContainsKey.
		if ( !s_deviceMap.ContainsKey(_deviceName) ) {
			return NativeDeviceType.None;
		}
		
		return s_deviceMap[_deviceName];
	}


}
