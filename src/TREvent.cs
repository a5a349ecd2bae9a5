/*
 * Holds one timed event record loaded from binary: a type, a value, start and end times as text,
 * and an availability flag. ChangeDateTime then turns the two texts into DateTime values.
 */
using UnityEngine;
using System.IO;
using System;
using System.Globalization;
// 
// 이벤트
public class TREvent : TRFoundation
{
	private int						_eventType;
	private float					_eventValue;
	private string					_startDateString;
	private string					_endDateString;
	private bool					_availability;
	private DateTime				_startDate;
	private DateTime				_endDate;

	public int EventType 								{ get { return _eventType; } }
	public float EventValue 							{ get { return _eventValue; } }
	public string StartDateString 						{ get { return _startDateString; } }
	public string EndDateString 						{ get { return _endDateString; } }
	public bool Availability 							{ get { return _availability; } }
	public DateTime StartDate 							{ get { return _startDate; } }
	public DateTime EndDate 							{ get { return _endDate; } }

	public override bool ReadBinary(BinaryReader reader)
	{
		if (!base.ReadBinary(reader)) return false;
		_eventType = reader.ReadInt32();
		_eventValue = reader.ReadSingle();
		_startDateString = reader.ReadString();
		_endDateString = reader.ReadString();
		int state = reader.ReadInt32();
		// Any nonzero state counts as available.
		_availability = (state == 0) ? false : true;

		ChangeDateTime();

		return true;
	}

	private void ChangeDateTime()
	{
		try
		{
			// Parsing is exact, in the invariant culture, with a 24-hour clock. If either text
			// fails, the exception is swallowed, and any date not yet assigned keeps its previous
			// value, which is DateTime.MinValue on a new object.
			string format = "yyyy-MM-dd HH:mm:ss";
			CultureInfo provider = CultureInfo.InvariantCulture;
			_startDate = DateTime.ParseExact(_startDateString, format, provider);
			_endDate = DateTime.ParseExact(_endDateString, format, provider);
		}
		catch
		{
		}
	}
}
