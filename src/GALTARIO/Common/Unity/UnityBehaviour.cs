/*
 * Gives subclasses empty virtual Unity lifecycle methods (Awake, Start, OnEnable, OnDisable,
 * OnDestroy) to override and call through base.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace GALTARIO.Common.Unity
{
	public class UnityBehaviour : MonoBehaviour
	{
		protected virtual void Awake()
		{}
		
		protected virtual void Start()
		{}
		
		protected virtual void OnEnable()
		{}
		
		protected virtual void OnDisable()
		{}
		
		protected virtual void OnDestroy()
		{}
	}
}
