using UnityEngine;

/** 
*
*	Exclude from texture packing.
* 
**/

public class ExcludeFromTexturePack : MonoBehaviour
{

	/// <summary>
	/// Flags choose whether exclusion applies at build time, at runtime, or both.
	/// </summary>
	public	bool	ExcludeFromBuildTime= true;
	public	bool	ExcludeFromRuntime	= true;


	
}
