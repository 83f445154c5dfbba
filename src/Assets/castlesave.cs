/*
 * Steps CastleId by val, clamps it to 0–4 and shows it in textid.
 */
using UnityEngine;
using UnityEngine.UI;
public class castlesave : MonoBehaviour {
	public Text textid;
	public int CastleId;

	public void value(int val){
		CastleId += val;
		CastleId = Mathf.Clamp (CastleId, 0, 4);
		textid.text = string.Empty + CastleId;
	}
}
