/*
 * Maps a grid flag and its optional data value to a sprite name. Flags without a case body,
 * including Cage, Jelly and JellyDouble, return an empty string.
 */
using UnityEngine;

public class GridUtil
{
	public static string GetGridSpriteName(GridFlag flag, int flag_data = 0) 
	{
		string ret = string.Empty;

		switch (flag) 
		{
		case GridFlag.Stone:
		{
			if( 0 == flag_data )
			{
				ret = "Stone";
			}
			else if( 10 >= flag_data )
			{
				ret = "Stone_" + flag_data.ToString();
			}
			else
			{
				ret = "Stone_10";
			}
		}
			break;
		case GridFlag.Cage:
		{

		}
			break;
		case GridFlag.Chocolate:
		{
			if( 1 == flag_data )
			{
				ret = "curlicue";
			}
			else
			{
				ret = "Chocolate";
			}
		}
			break;
		case GridFlag.Iron:
		{
			ret = "Iron";
		}
			break;
		case GridFlag.Jelly:
		{
			
		}
			break;
		case GridFlag.JellyDouble:
		{
			
		}
			break;
		default:
		{
			
		}
			break;
		}	

		return ret;
	}
}
