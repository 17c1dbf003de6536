using UnityEngine;

public class TestIns : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
}
/// <summary>
/// A bare serializable holder with one int field.
/// </summary>
[System.Serializable]
public class TestProper
{
	public int m_test;
}
