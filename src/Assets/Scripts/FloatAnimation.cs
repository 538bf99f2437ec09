/*
 * Bobs the object up and down around its starting local Y by heightScale times Perlin noise, which
 * is roughly 0 to 1. Each instance reads a random noise row, so objects drift out of step. reverse
 * mirrors the offset within 0 to heightScale.
 */
using UnityEngine;

public class FloatAnimation : MonoBehaviour {

	public float flyHeight = 0;

	public bool reverse = false;

	public float heightScale = 1.0f;
	public float xScale = 1.0f;
	
	float randomY;    
	void Start(){
		
		flyHeight = transform.localPosition.y;
		
		randomY = Random.Range(0, 100);
	}
	
	void Float() {
		
		float z = heightScale * Mathf.PerlinNoise(Time.time*xScale, randomY);
		
		if(reverse == true){
			
			z = heightScale - z;
		}
		
		Vector3 pos = transform.localPosition;
		
		pos.y = flyHeight + z;
		
		transform.localPosition = pos;    
	} 
	
	void Update(){
		
		Float();
	}
		
}
