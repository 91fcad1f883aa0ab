/*
 * Defines the callback shapes for update progress (current of total, with a message) and for state
 * text.
 */
using System.IO.Compression;

namespace MELVOLIN.Common.Update
{
	public delegate void ProgressChangedHandler(int current, int total, string message);
	public delegate void StateChangedHandler(string stateMessage);
}
