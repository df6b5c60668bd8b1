/*
 * Returns random integers in an inclusive range from one shared generator.
 */
using System;

public class Randomizer {
	
	private static System.Random random = new System.Random();
	
	public static int getInt(int lb, int hb) {
		
		if (hb < lb)
			hb = lb;
		
		// Next excludes its upper bound, so adding 1 makes hb reachable.
		return random.Next(lb, hb+1);         
	}  
}
