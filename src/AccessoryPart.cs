using System;

/// <summary>
/// Where an accessory is worn, as bits: a piece or an outfit can cover several places.
/// </summary>
[Flags]
public enum AccessoryPart
{
	NONE = 0,
	HEAD = 1,
	EYE = 2,
	MOUTH = 4,
	BODY_UP = 8,
	BODY_DOWN = 16,
	FACE = EYE | MOUTH,
	BODY = BODY_UP | BODY_DOWN,
	ALL = HEAD | FACE | BODY,
}
