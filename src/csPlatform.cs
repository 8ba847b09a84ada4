/*
 * Calls an empty Initialize on Start and holds no state.
 */
using UnityEngine;

public class csPlatform : MonoBehaviour
{
	void Start() {Initialize();}

	public void Initialize()
	{}
}
