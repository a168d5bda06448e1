/*
 * Animates a dissolve effect by raising the material's _SliceAmount by m_fDestruktionSpeed per
 * second and wrapping it back to 0 at 1.5; at a speed of 0.1 one cycle takes 15 seconds.
 */
using UnityEngine;

public class TimedBurnout : MonoBehaviour {

	public Material m_Mat;
	public float m_fTime;
	public float m_fDestruktionSpeed = 0.1f;
	private Material m_InstancedMat;
	// Use this for initialization
	void Start () {
		m_Mat = GetComponent<Renderer>().material;
		m_InstancedMat = m_Mat;
	}

	void OnDestroy () {
		if (m_InstancedMat != null)
		{
			Destroy(m_InstancedMat);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		m_fTime += Time.deltaTime * m_fDestruktionSpeed;
		if(m_fTime >= 1.5f)
		{
			m_fTime = 0;
		}
		m_Mat.SetFloat("_SliceAmount",m_fTime);
		
	}
}
