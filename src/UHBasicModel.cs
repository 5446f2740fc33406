/*
 * Plain data holder with an object name, a timestamp kept as text, and integer x and y positions.
 */
using UnityEngine;


namespace RaldaVo
{
	public class UHBasicModel
	{
		public string object_name;
		public string timestamp;
		public int position_x;
		public int position_y;
	}
}
