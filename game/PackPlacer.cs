/*
 * Pack-specific placer with lane, dist and height inherited. It needs its own Serializable,
 * because that attribute is not inherited.
 */
using System;

[Serializable]
public class PackPlacer : PowerUpPlacer
{
}
