/*
 * Controls the default clip's playback: Start applies the speed and start time, pausing sets the
 * speed to zero, resuming restores the speed, and SetOffset shifts the playback time by how much
 * the offset changed.
 */
using UnityEngine;

public class AnimationModifier : MonoBehaviour {

	public float offset = 0.0f;
	public float speed = 1.0f;
	public bool randomizeOffset = false;

	/// <summary>
	/// The offset already applied to the playback time, so SetOffset moves the time only by the
	/// difference.
	/// </summary>
	float lastOffset = 0.0f;

	Animation _animation;
	public Animation animation {
		get {
			if (_animation == null){
				_animation = GetComponent<Animation>();
			}
			
			return _animation;
		}
	}

	void Start () {
        if (randomizeOffset)
        {
            offset = Random.Range(0.0f, animation[animation.clip.name].length);
        }

        lastOffset = offset;
        SetSpeed(speed);

		animation[animation.clip.name].time = offset;
	}
	
	public void SetSpeed(float s){

		speed = s;
		animation[animation.clip.name].speed = s;

	}

	public void PauseAnimation(){
		animation[animation.clip.name].speed = 0;
	}

	public void ResumeAnimation(){
		animation[animation.clip.name].speed = speed;
	}
	
	public void SetOffset(float o){

		offset = o;
		// For example, changing the offset from 1.0 to 1.5 adds 0.5 seconds to the current time
		// instead of jumping to 1.5.
		float o_delta = offset - lastOffset;
		animation[animation.clip.name].time += o_delta;
		lastOffset = offset;
	}
}
