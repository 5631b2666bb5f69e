/*
 * Shows an integer through SetText, either set at once or counted toward a target over AnimTime
 * seconds. SetNumber fixes a constant rate, and Update moves curVal along it and snaps to the
 * target when it arrives.
 */
using UnityEngine;

public class NumberContainer : TextContainer
{	
	public string FormatString = "C0";
	public float AnimTime = 0.5f;

	private float curVal = 0;
	public float CurValue
	{
		get
		{
			return curVal;	
		}
	}
	private int targetVal = 0;
	private float dVal = 0;

	void Start()
	{

	}

	void Update()
	{
		if(dVal!=0)
		{
			curVal += dVal * Time.deltaTime;

			if(dVal>0 && curVal>=targetVal) 
			{
				dVal = 0;
				curVal = targetVal;
			}
			else if(dVal<0 && curVal<=targetVal)
			{
				dVal = 0;
				curVal = targetVal;
			}

			SetText(((int)curVal).ToString(FormatString));
		}
		else if((int)curVal!=targetVal)
		{
			curVal = targetVal;
			SetText(((int)curVal).ToString(FormatString));
		}
	}
	
	public void SetNumber(int num,bool bAnimate=true)
	{
		if(!bAnimate || AnimTime<=0)
		{
			dVal = 0;
			curVal = num;
			targetVal = num;
			SetText(targetVal.ToString(FormatString));
		}
		else
		{
			if(num!=targetVal)
			{
				// The rate is measured from the value now shown; for example, 0 to 100 with
				// AnimTime 0.5 moves 200 per second.
				dVal = (num-curVal)/AnimTime;
			}
			targetVal = num;
		}
	}
}
