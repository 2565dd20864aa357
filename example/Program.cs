// The start: builds the scene, then carries out one host event a line from standard input
// (press, down, up, tilt, gear, wait, hit, lap, boom, tap, show) until the input ends.
Scene scene = new Scene ();
for (string line; (line = System.Console.ReadLine ()) != null;) {
	if (line.Trim () == string.Empty) continue;
	try {
		scene.Run (line);
	} catch (System.Exception e) when (e is System.Collections.Generic.KeyNotFoundException || e is System.FormatException || e is System.IndexOutOfRangeException) {
		System.Console.WriteLine ("Unknown: " + line);
	}
}
