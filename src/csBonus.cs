/*
 * A pickup that checks what enters its trigger. Only the player's head activates the bonus named
 * in _name through the bonuses controller, after which the pickup returns itself to the pool.
 */
using UnityEngine;

public class csBonus : MonoBehaviour {
	
	public const string _nameBonusKillAll = "killall";
	public const string _nameBonusSloMo = "slomo";
	public const string _nameBonusX2 = "x2";
	
	public string _name = string.Empty;
	
	private void OnTriggerEnter(Collider _other)
	{
		// The collider's transform must be exactly the player head's transform; any other object
		// is ignored.
		if(csPlayer._player && csPlayer._player._head && csPlayer._player._head.transform==_other.transform)
		{
			// Activate bonus
			if(csBonusesController._bonusesController)
			{
				csBonusesController._bonusesController.ActivateBonus(_name);
			}
			
			// Disable instance
			if(csObjectPooling._objectPooling)
			{
				csObjectPooling._objectPooling.PushInstance(this.gameObject);	
			}
		}
	}
}
