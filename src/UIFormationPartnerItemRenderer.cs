/*
 * Holds two inspector-set object references; Start and Update do nothing.
 */
using UnityEngine;

public class UIFormationPartnerItemRenderer : MonoBehaviour {

	public GameObject partnerUnion;
	
	public GameObject partnerHero;

	void Start () {
	}
	
	void Update () {
	}
}
