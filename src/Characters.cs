using UnityEngine;

// BAT VAMP Architecture ENUM 

public enum Characters {
	/// <summary>
	/// Trailing numbers are the implicit enum values; reordering changes stored values.
	/// </summary>
	Vamp, // 0
	Bat,	// 1
	VampInverse // 2
}
