/*
 * A single static slot for the chosen car object, reachable without any instance.
 */
using UnityEngine;

public static class RaceManagerStaticData {
	public static GameObject SelectedCar;
}
