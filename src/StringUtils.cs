/*
 * Returns a random element of a string array.
 */
using UnityEngine;
using System;

public class StringUtils {

	public StringUtils() {

	}

	public static string randomString( string[] args ) {

		// The integer Range excludes its maximum, so any index can be chosen. An empty array makes
		// the indexing throw.
		return args[UnityEngine.Random.Range(0, args.Length)];
	}

}
