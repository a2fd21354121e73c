using UnityEngine;
using System;

public class Time : MonoBehaviour {

	public static Time data;

	void Awake(){
		if(data == null){
			data = this;
		}
	}

	/// <summary>
	/// Not a true time count. Each field is multiplied in by a fixed factor (12, 31, 24, 60, 60,
	/// 100), so only compare it with values from the same formula.
	/// </summary>
	public long DateTime(){
		//日付
		long ret = System.DateTime.Now.Year;
		ret = ret*12 + System.DateTime.Now.Month;
		ret = ret*31 + System.DateTime.Now.Day;
		//時間
		ret = ret*24 + System.DateTime.Now.Hour;
		ret = ret*60 + System.DateTime.Now.Minute;
		ret = ret*60 + System.DateTime.Now.Second;
		ret = ret*100 + Mathf.FloorToInt(System.DateTime.Now.Millisecond/10)%100;
		return ret;
	}

	/// <summary>
	/// Same packing as DateTime, down to minutes, which stays inside an int up to the year 4007.
	/// </summary>
	public int DateTimeMinute(){
		//日付
		int ret = System.DateTime.Now.Year;
		ret = ret*12 + System.DateTime.Now.Month;
		ret = ret*31 + System.DateTime.Now.Day;
		//時間
		ret = ret*24 + System.DateTime.Now.Hour;
		ret = ret*60 + System.DateTime.Now.Minute;
		return ret;
	}

	/// <summary>
	/// 0 for Sunday up to 6 for Saturday.
	/// </summary>
	public int WeekTime(){
		return int.Parse(System.DateTime.Now.DayOfWeek.ToString("d"));
	}

	/// <summary>
	/// Minutes since midnight, 0-1439, e.g. 13:05 gives 785.
	/// </summary>
	public int HourTime(){
		int ret = System.DateTime.Now.Hour;
		ret = ret*60 + System.DateTime.Now.Minute;
		return ret;
	}

	/// <summary>
	/// Same date packing as DateTime, with no time part.
	/// </summary>
	public int DayTime(){
		//日付
		int ret = System.DateTime.Now.Year;
		ret = ret*12 + System.DateTime.Now.Month;
		ret = ret*31 + System.DateTime.Now.Day;
		return ret;
	}
}
