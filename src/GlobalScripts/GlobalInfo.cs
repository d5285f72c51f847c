/*
 * Holds static flags and the current level shared between scenes and scripts. Because they are
 * static, the values survive scene loads, so GameManager.Start resets the per-mission flags.
 */
using UnityEngine;

namespace GlobalScripts
{
	public static class GlobalInfo
	{
		public static bool cameraFlag = false;
		public static bool cameraTrans = false;
		public static bool isStartlauch = false;
		
		public static int levelnumber = 0;
		public static bool isPause = false;
		public static bool istankshell = false;
		public static bool isMultishell = false;
		public static bool isstart = false;
		public static bool isLeftArrow = false;
		public static bool isRightArrow = false;
		public static bool isSound = true;
		public static bool isMusic = true;
		public static bool isReadbolt = true;
    }
}
