/*
 * Converts DateTime.UtcNow ticks, less a fixed offset, to whole days, seconds or milliseconds.
 * Ticks are 100 ns, so 0.0000001 yields seconds and 0.0001 yields milliseconds.
 */
using System;

public class Timestamp{

	public static int Day{
		get{
			// This factor is 1/864000000000, the number of ticks in one day.
			return (int)((DateTime.UtcNow.Ticks - 621355968000000000) * 0.00000000000115740740740741);
		}
	}

	public static long SecondL{
		get{
			return (long)((DateTime.UtcNow.Ticks - 621355968000000000) * 0.0000001);
		}
	}

	public static int Second{
		get{
			return (int)((DateTime.UtcNow.Ticks - 621355968000000000) * 0.0000001);
		}
	}

	public static long MilliSecondL{
		get{
			return (long)((DateTime.UtcNow.Ticks - 621355968000000000) * 0.0001);
		}
	}

	public static int MilliSecond{
		get{
			return (int)((DateTime.UtcNow.Ticks - 621355968000000000) * 0.0001);
		}
	}
}
