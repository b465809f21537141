using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace cytaLix.NL
{
	//errors that NLMouseInteraction need to serve our messages
	public enum NavlibErrorCode
	{
		Error = 5,
		AlreadyConnected = 56,
		FunctionNotSupported = 78,
		InvalidArgument = 22,
		NoDataAvailable = 96,
		NotEnoughMemory = 12,
		/// <summary>
		/// Shares value 56 with AlreadyConnected, so the two members compare equal and a cast from
		/// 56 can print either name.
		/// </summary>
		InsufficientBuffer = 56,								// system has also defined an error ERROR_INSUFFICIENT_BUFFER = 122
		InvalidOperation = 1,
		PermissionDenied = 13,
		PropertyNotFound = 513,
		InvalidFunction = 514
	}


	public interface IMouseTask
	{
		Action MouseAction { get; set; }
		/// <summary>
		/// Signalled when MouseAction has run, so a waiting thread can go on.
		/// </summary>
		AutoResetEvent IsFinished { get; set; }
	}
}
