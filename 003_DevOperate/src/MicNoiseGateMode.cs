/*
 * Three modes with implicit values 0 to 2, so Line is the default value.
 */
using System;

namespace DevOperate
{
	[Serializable]
	public enum MicNoiseGateMode
	{
		Line,
		MicMode1,
		MicMode2
	}
}
