using UnityEngine;

/// <summary>
/// AutoPilot is 0, the default for an unset field.
/// </summary>
public enum Opening {
	AutoPilot, // enemy controlled
	Sequence, // direct take over
	FlashSummon, // flash summon
	OpenGate // OpeningController opens its door
}
