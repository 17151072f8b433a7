/*
 * Declares an empty class whose constructor does nothing.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class MoveableObject
	{
		public MoveableObject ()
		{
		}
	}
}
