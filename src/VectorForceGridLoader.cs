/*
 * On Start, links this object's VectorGridForce to the VectorGrid on the object tagged
 * StringLiterals.VectorgridStr. If no such object is found, the link is left unchanged.
 */
using UnityEngine;
using Base;

public class VectorForceGridLoader : MonoBehaviour {
	
	// Use this for initialization
	void Start () 
	{
		VectorGridForce vectorGrid = gameObject.GetComponent<VectorGridForce>();

		GameObject gridGO = GameObject.FindGameObjectWithTag (StringLiterals.VectorgridStr);

		if (gridGO != null) 
		{
			vectorGrid.m_VectorGrid = gridGO.GetComponent<VectorGrid>();
		}
		
	}
}
