using UnityEngine;

/// <summary>
/// Shakes the main camera after CameraControl has placed it: each frame it is moved by a random offset of
/// up to amount, and amount shrinks by decrease until it is used up.
/// </summary>
public class CameraShake : MonoBehaviour {

	float amount, decrease;

	public void Shake(float amount, float decrease)
	{
		this.amount = amount;
		this.decrease = decrease;
	}

	void LateUpdate () {
		if(amount > 0)
		{
			transform.position += new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), Random.Range(-amount, amount));
			amount -= decrease;
		}
	}
}
