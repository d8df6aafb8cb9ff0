/*
 * Counts down the rental time of friend cards on every physics step. Start copies the keys of
 * aryFriendCardTime into the static Key list. FixedUpdate converts the wall-clock time into
 * seconds since midnight and, for each card with time left, subtracts the seconds passed since its
 * StartTime. It then writes back a new StartTime and a reduced LimitTime that never goes below 0.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CFridCardTimeMng : MonoBehaviour 
{
	private float _time;
	private float _currecttime;
	private int second_time;
	
	private int _hour;
	private int _minute;
	private int _second;
	
	private string _hour_;
	private string _minute_;
	private string _second_;
	
	private int hour;
	private int minute;
	private int second;
	
	/// <summary>
	/// A snapshot taken in Start. Cards added later are not counted down, and removed ones are
	/// skipped by the ContainsKey check.
	/// </summary>
	public static List<int> Key = new List<int>();
	// Use this for initialization
	void Start () 
	{	
		Key.Clear();
		
		foreach(KeyValuePair<int, CGlobalvariable.FriendTime> c in CUserData.Instance.aryFriendCardTime)
		{
			Key.Add(c.Key);
		}	
	}
	
	void FixedUpdate () 
	{
		FriendTimeCalculation();
	}
	
	private void FriendTimeCalculation()
	{
		_hour_ = System.DateTime.Now.ToString("HH");
		_minute_ = System.DateTime.Now.ToString("mm");
		_second_ = System.DateTime.Now.ToString("ss");
		
		hour = Convert.ToInt32(_hour_) * 60 * 60;
		minute = Convert.ToInt32(_minute_) * 60;
		second = Convert.ToInt32(_second_);
		
		// Example: at 13:05:09 this gives 46800 + 300 + 9 = 47109 seconds since midnight.
		_currecttime = hour + minute + second;
	
        for (int i = 0; i < Key.Count; i++)
        {
			if (CUserData.Instance.aryFriendCardTime.ContainsKey(Key[i]) == false) { continue; }
        
	        if (CUserData.Instance.aryFriendCardTime[Key[i]].LimitTime > 0)
	        {
				_time = _currecttime - CUserData.Instance.aryFriendCardTime[Key[i]].StartTime;
				// A start later in the day than now was yesterday's: the clock has passed midnight.
				if (_time < 0f) { _time += 24 * 60 * 60; }
			}

			// Example: StartTime 47100, now 47109, LimitTime 600: the new LimitTime is 591 and
			// StartTime becomes 47109, so the same seconds are not subtracted again.
			if (_time >= 1f)
			{
	        	if (CUserData.Instance.aryFriendCardTime[Key[i]].LimitTime > 0)
	        	{
					CGlobalvariable.FriendTime times;
	        
		        	times.StartTime = (int)_currecttime;
		        	times.LimitTime = (int)CUserData.Instance.aryFriendCardTime[Key[i]].LimitTime - (int)_time;
		        	
		        	if (times.LimitTime < 0) { times.LimitTime = 0; }
		        	
		        	CUserData.Instance.aryFriendCardTime[Key[i]] = times;
		        }
	        }
	    }
	}
}
