/*
 * Base MonoBehaviour whose empty virtual Awake subclasses can override and chain to.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace GALTARIO.Common.Unity
{
	public class MonoBehaviourEx : MonoBehaviour
	{
		protected virtual void Awake()
		{
		}
    }
}
