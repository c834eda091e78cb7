/*
 * Serializable placement record of lane, distance and height, editable in the Inspector.
 */
using System;

[Serializable]
public class PowerUpPlacer
{
	public int lane;
	public float dist;
	public float height;
}
