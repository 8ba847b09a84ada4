using UnityEngine;

/// <summary>
/// Holds the characters (previews in the menu, heads in the game) and shows the chosen one alone; a
/// character is blocked while the high score is below the score it asks for.
/// </summary>
public class csPlayersController : MonoBehaviour
{
	public static csPlayersController _playersController = null;
	public static int _playerCurrent = 0;
	
	public GameObject[] _players;
	public int[] _playersScores;
	public csAttachToTransform _camera;
	
	private void Awake()
	{
		_playersController = this;
		_playerCurrent = csApplication.GetPlayerCurrent();
		ShowPlayer();
	}
	
	public void ChoosePlayer(int _index)
	{
		_playerCurrent = _index;
		csApplication.SetPlayerCurrent(_index);
		ShowPlayer();
	}
	
	public bool IsBlockedPlayer(int _index)
	{
		return csApplication.GetHighScore()<_playersScores[_index];
	}
	
	// Only the chosen character is active, and the camera follows it
	public void ShowPlayer()
	{
		for(int i=0;i<_players.Length;i++)
		{
			_players[i].SetActive(i==_playerCurrent);
		}
		if(_camera)
		{
			_camera._target = _players[_playerCurrent].transform;
		}
	}
}
