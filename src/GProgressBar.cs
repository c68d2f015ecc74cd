using UnityEngine;
using GameDefine;

public class GProgressBar : MonoBehaviour 
{
	public SmoothMoves.BoneAnimation progressBarAnimation;


	public float Progress
	{
		set
		{
			// Exactly 0 and 1 use their own clips. Values in between hold the progress clip at that
			// point, so 0.25 is a quarter through.
			value = Mathf.Clamp01(value);
	
			if (value == 0.0f)
				progressBarAnimation.Play("empty");
			else if (value == 1.0f)
				progressBarAnimation.Play("full");	
			else
			{
				progressBarAnimation.Play("progress");
				progressBarAnimation["progress"].normalizedTime = value;
				progressBarAnimation["progress"].speed = 0.0f;
			}
		}
	}
	void Awake()
	{
		// Replaces any inspector value with the component on this object.
		progressBarAnimation = this.GetComponent <SmoothMoves.BoneAnimation>();
	}
	void Start()
	{
		ResetToStart();
	}
	
	public void ResetToStart()
	{
		progressBarAnimation.Stop();
		Progress = 1.0f;
	}
}
