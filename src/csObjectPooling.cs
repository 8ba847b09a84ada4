/*
 * Keeps pre-made inactive copies of each prefab under this object and hands them out by prefab
 * name. Initialize builds one flat list of instances and records where each prefab's block starts.
 * PopInstance activates a free copy or else recycles the oldest one, and PushInstance deactivates
 * an object so it counts as free again. Per-instance timestamps, set at creation and at each pop,
 * decide which copy is recycled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class csObjectPooling : MonoBehaviour
{
	//static instance
	public static csObjectPooling _objectPooling = null;

	public int _objectsNumber;
	public GameObject[] _objectsPrefabs;
	public int[] _objectsCopies;
	
	private Transform _transform;
	
	private List<GameObject> _instances = new List<GameObject>();
	private List<float> _instancesTime = new List<float>();

	/// <summary>
	/// Maps prefab name to index; duplicate names make Initialize throw in SortedDictionary.Add.
	/// </summary>
	private SortedDictionary<string, int> _mappingToIndex = new SortedDictionary<string, int>();
	/// <summary>
	/// Start offset of each prefab's copies in _instances; for example, copies {3, 2} give offsets
	/// 0 and 3.
	/// </summary>
	private List<int> _mappingToInstance = new List<int>();

	private void Awake()
	{
	    // static instance
	    _objectPooling = this;
	}
	
	private void Start()
	{
		Initialize();
	}

	public void Initialize()
	{
	    //initializa everything
	    
	    _transform = transform;
	    
		// _objectsPrefabs and _objectsCopies must each hold at least _objectsNumber entries.
		for (int i = 0; i < _objectsNumber; i++)
		{
			_mappingToIndex.Add(_objectsPrefabs[i].name, i);
			_mappingToInstance.Add(_instances.Count);
			for (int j = 0; j < _objectsCopies[i]; j++)
			{
				GameObject _go = Instantiate(_objectsPrefabs[i], Vector3.zero, Quaternion.identity);
				_go.SetActive(false);
				_go.transform.parent = _transform;
				_go.transform.localScale = Vector3.one;
				
				_instances.Add(_go);
				_instancesTime.Add(Time.time);
			}
		}
	}

	public GameObject PopInstance(string _name, Vector3 _position)
	{
		GameObject _return = null;

		int i;
		// An unknown name ends with a null result.
		if (!_mappingToIndex.TryGetValue(_name, out i))
		{
			i = -1;
		}

		if (i >= 0 && i < _mappingToInstance.Count)
		{
        	int instanceStart = _mappingToInstance[i];
        	int instanceMin = -1;
        	float instanceTimeCurrent = Mathf.Infinity;
			for (int j = instanceStart; j < instanceStart + _objectsCopies[i]; j++)
			{
				if (!_instances[j].activeSelf)
				{
					_return = _instances[j];
					_return.transform.position = _position;
					_return.SetActive(true);
					_instancesTime[j] = Time.time;
					break;
				}
				else
				{
					// Tracks the active copy that was popped longest ago, for use when no copy is
					// free.
					if (_instancesTime[j] < instanceTimeCurrent)
					{
					    //remember min instance
						instanceTimeCurrent = _instancesTime[j];
						instanceMin = j;
					}
				}
			}

			//free all objects? so return least recently used
			if (_return == null && instanceMin >= 0)
			{
				_return = _instances[instanceMin];
				// Toggling off then on runs the object's disable and enable callbacks, so a
				// recycled csHead reinitializes.
				_return.SetActive(false);
				_return.transform.position = _position;
				_return.SetActive(true);
				_instancesTime[instanceMin] = Time.time;
			}
		}

		return _return;
	}

	public GameObject PopInstance(string _name)
	{
		return PopInstance(_name, Vector3.zero);
	}

	public void PushInstance(GameObject _gameObject)
	{
		if (_gameObject)
		{
			_gameObject.SetActive(false);
			// Parks the object at Vector3.one and resets its rotation, but leaves its timestamp
			// unchanged.
			_gameObject.transform.position = Vector3.one;
			_gameObject.transform.rotation = Quaternion.identity;
		}
	}

	public void PushInstanceAfter(GameObject _gameObject, float _time)
	{
		StartCoroutine(PushInstanceAfterEnumerator(_gameObject, _time));
	}

	public IEnumerator PushInstanceAfterEnumerator(GameObject _gameObject, float _time)
	{
		yield return new WaitForSeconds(_time);
		PushInstance(_gameObject);
	}
}
