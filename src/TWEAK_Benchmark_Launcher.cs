/***********************************************
  * TWEAK_Benchmark_Launcher
  ***********************************************/

using UnityEngine;
using System.Collections;


public class TWEAK_Benchmark_Launcher : MonoBehaviour
{
	public LANROREX_Benchmark	scrptBenchmark;



	// Called by Unity.
	private void	Start()
	{
		// Both coroutines start together, so the far plane is set at 0.5 s, before the benchmark
		// starts at 1 s.
		StartCoroutine( DelayedInitFarClip() );
		StartCoroutine( DelayedBenchmark() );
	}

	// This is a very ugly way to set the far clip plane value before the benchmark starts.
	// The problem is we did not find a way to change the far clip plan value since the shadow culling plane uses the far clip plane as near clip plane.
	// We use a persistant camera during the game so when we set the far clip to a lower value, scene objects (such as greasemonkey) disappear.
	// Anyway now we changed the far clip in the setup of the lauchcher, but we can't set it to a smaller value as it is in game. Sorry ^^
	private IEnumerator		DelayedInitFarClip()
	{
		yield return new WaitForSeconds( 0.5f );

		// Needs a Camera on this object; its far plane becomes 130 units.
		camera.far = 130f;
	}

	// Delayed lauch of the benchmark.
	private IEnumerator		DelayedBenchmark()
	{
		yield return new WaitForSeconds( 1f );
		
		// Passes this object's camera and BenchmarkEnded as the end callback.
		scrptBenchmark.StartBenchmark( BenchmarkEnded, camera );
	}

	// Called at the end of the benchmark. We alawys go to the main menu.
	private void	BenchmarkEnded( bool _bEnded )
	{
		// The result flag is ignored: MainMenu is always stored under LevelToLoad, and then the
		// Loading scene is loaded.
		PlayerPrefs.SetString( "LevelToLoad", "MainMenu" );
		Application.LoadLevel( "Loading" );
	}
}
