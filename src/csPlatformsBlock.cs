/*
 * Builds a 10 by 10 grid of platforms centred on this block. It reports to
 * csPlatformsBlocksController when the player's transform enters or leaves its trigger.
 */
using UnityEngine;

public class csPlatformsBlock : MonoBehaviour
{
	public const float _platformSize = 5f;
	public const int _platformsNumberInARow = 10;

	public GameObject _prefabPlatform;
	
	public Vector2 _blockPosition = Vector2.zero;

	// Use this for initialization
	void Start()
	{
		Initialize();
	}

	public void Initialize()
	{
		if (_prefabPlatform)
		{
			for (int i = 0; i < _platformsNumberInARow; i++)
			{
				for (int j = 0; j < _platformsNumberInARow; j++)
				{
					// Offsets run (i-5)*5 + 2.5, from -22.5 to 22.5, which centres the 50-unit
					// grid on the block.
					Vector3 _position = transform.position + _platformSize * (Vector3.right * (i-_platformsNumberInARow/2) + Vector3.forward * (j-_platformsNumberInARow/2)) + Vector3.right*_platformSize/2f + Vector3.forward*_platformSize/2f;
					GameObject _go = Instantiate(_prefabPlatform, _position, Quaternion.identity);
					// Names run from _platform0 to _platform99, numbered i*10+j.
					_go.name = "_platform" + (i * _platformsNumberInARow + j);
					_go.transform.parent = transform;
					_go.transform.localScale = Vector3.one;
				}
			}
		}
	}

	void OnTriggerEnter(Collider _other)
	{
		// Only the player's own transform counts.
		if (csPlayer._player && _other.transform == csPlayer._player.transform)
		{
			EnterRegion();
		}
	}
	
	void OnTriggerExit(Collider _other)
	{
		if (csPlayer._player && _other.transform == csPlayer._player.transform)
		{
			ExitRegion();
		}
	}

	
	/// <summary>
	/// Mirrors the block position to (1-x, 1-y) before registering; for example, block (0, 2)
	/// registers as (1, -1).
	/// </summary>
	public void EnterRegion()
	{
		//active playble region
		int x = 1-(int)_blockPosition.x;
		int y = 1-(int)_blockPosition.y;
		if (csPlatformsBlocksController._platformsBlocksController)
		{
			csPlatformsBlocksController._platformsBlocksController.RegisterEnteredRegion(this, x, y);
		}
	}
	
	public void ExitRegion()
	{
		//register leaving this region
		if (csPlatformsBlocksController._platformsBlocksController)
		{
			csPlatformsBlocksController._platformsBlocksController.RegisterExitedRegion(this);
		}
	}
}
