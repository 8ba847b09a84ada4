using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds a jagged bolt by repeated midpoint splitting, then destroys itself after 0.08 s.
/// </summary>
public class csLightning : MonoBehaviour
{

	//Lifetime of the lightning bold
	public const float LIGHTNINGLIFETIME = 0.08f;
	//Width of the lightning bold
	public const float LIGHTNINGWIDTH = 0.05f;
	//Offset of the lightning splits / deviations
	public const float LIGHTNINGOFFSET = 1.0f;
	//Number of iteration before the algorithm stops
	public const int LIGHTNINGITERATIONS = 5;

	//Minimum length of a split
	public const float LIGHTNINGSPLITLENGTH = 0.5f;
	//Probability to create a split : 1/X
	public const int LIGHTNINGSPLITPROBABILITY = 2;

	//Interval between each bold generation
	public const float LIGHTNINGANIMATIONINTERVAL = 0.2f;

	//This is the prefab where is the mesh renderer and the movement script
	public GameObject _prefabSegment;
	[HideInInspector]
	public List<GameObject> _segments;
	public Vector3 _start = Vector3.zero;
	public Vector3 _end = Vector3.zero;

	//Current offset amount
	[HideInInspector]
	public float _offsetAmount = LIGHTNINGOFFSET;

	// Use this for initialization
	void Start ()
	{
		_segments = new List<GameObject>();

        CreateSegment(_start, _end);

        for (int i = 0; i < LIGHTNINGITERATIONS; i++)
        {
            // The count is taken before the pass; each step removes the oldest segment and appends
            // its two halves, so every segment present at the start is split once per iteration.
            for (int j = _segments.Count; j > 0; j--)
            {
                Vector3 _segmentStart = _start;
                Vector3 _segmentEnd = _end;

                //Store and destroy the previous line
                if (_segments.Count > 0)
                {
                    GameObject previousRoot = _segments[0];
                    csLightningSegment previousRootSegment = previousRoot.GetComponent<csLightningSegment>();
                    if (previousRootSegment)
                    {
                        _segmentStart = previousRootSegment._start;
                        _segmentEnd = previousRootSegment._end;
                    }

                    Destroy(previousRoot);
                    _segments.RemoveAt(0);
                }

                //Determine the start and the end of the new split segment
                Vector3 newStart = (_segmentStart + _segmentEnd) / 2.0f; //New start = middle of parent line
                // The offset is perpendicular to the segment on the horizontal plane, ranging up
                // to ±_offsetAmount.
                newStart += Vector3.Cross(_segmentEnd - _segmentStart, Vector3.up).normalized * Random.Range(-_offsetAmount, _offsetAmount); //deviation
                CreateSegment(_segmentStart, newStart);
                CreateSegment(newStart, _segmentEnd); //"continue" of the line after the split

                //Split
                if (Random.Range(0, LIGHTNINGSPLITPROBABILITY) == 0)
                {
                    Vector3 diff = newStart - _segmentStart;
                    Vector3 splitEnd = diff * LIGHTNINGSPLITLENGTH + newStart;
                    CreateSegment(newStart, splitEnd);
                }
            }

            // Halving the deviation each pass gives offsets of 1, 0.5, 0.25, 0.125 and 0.0625 over
            // five iterations.
            _offsetAmount /= 2f;
        }

        // Children are destroyed with the bolt because segments are parented to it.
        Destroy(gameObject, LIGHTNINGLIFETIME);
	}

    public void CreateSegment(Vector3 _s, Vector3 _e)
    {
        GameObject _obj = Instantiate(_prefabSegment, Vector3.zero, Quaternion.identity);
        csLightningSegment _objSegment = _obj.GetComponent<csLightningSegment>();
        if (_objSegment)
        {
            _objSegment._start = _s;
            _objSegment._end = _e;
        }
        _obj.transform.parent = transform;
        _obj.name = "_lightningSegment";
        
        _segments.Add(_obj);
    }

}
