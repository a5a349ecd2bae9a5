/*
 * An empty class with no fields or methods of its own.
 */
using UnityEngine;
namespace JALRODEX
{
    public class StateController {
	
    }
}
