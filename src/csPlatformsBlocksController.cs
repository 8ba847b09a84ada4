using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps a 3x3 ring of platform blocks around the player: entering another block moves the far row
/// or column to the other side, so that the player's block is the centre.
/// </summary>
public class csPlatformsBlocksController : MonoBehaviour
{
	public static csPlatformsBlocksController _platformsBlocksController = null;
	
	public csPlatformsBlock[] _blocks;
	
	private List<csPlatformsBlock> _blocksEntered = new List<csPlatformsBlock>();
	
	private void Awake()
	{
		_platformsBlocksController = this;
	}
	
	// _x and _y shift every block's position so that the entered one is 1,1
	public void RegisterEnteredRegion(csPlatformsBlock _block, int _x, int _y)
	{
		if(!_blocksEntered.Contains(_block)) _blocksEntered.Add(_block);
		
		float _blockSize = csPlatformsBlock._platformSize*csPlatformsBlock._platformsNumberInARow;
		for(int i=0;i<_blocks.Length;i++)
		{
			Vector2 _position = new Vector2(_blocks[i]._blockPosition.x+_x,_blocks[i]._blockPosition.y+_y);
			Vector2 _wrap = new Vector2(Wrap(_position.x),Wrap(_position.y));
			_blocks[i]._blockPosition = new Vector2(_position.x+_wrap.x,_position.y+_wrap.y);
			_blocks[i].transform.position += _blockSize*new Vector3(_wrap.x,0,_wrap.y);
		}
	}
	
	// A block pushed off the ring goes to the other side
	private float Wrap(float _position)
	{
		return _position<0?3:_position>2?-3:0;
	}
	
	// Still inside another block after leaving one: that block becomes the centre
	public void RegisterExitedRegion(csPlatformsBlock _block)
	{
		_blocksEntered.Remove(_block);
		if(_blocksEntered.Count>0)
		{
			_blocksEntered[_blocksEntered.Count-1].EnterRegion();
		}
	}
}
