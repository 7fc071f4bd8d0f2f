/*
 * Layout constants around a 720-unit design width; UIRootInit.Awake fills screenHeight at startup.
 */
using UnityEngine;

public class FrameConst
{
	public static string version = "版本：v1.0124.0110";
	public static float standardWidth = 720f;
	public static float screenHeight = 0f;
	public static float topbarDefaultHeight = 91f;
    public static float bottombarDefaultHeight = 100f;

}
