/*
 * Forwards two parameterless calls to matching events, raising each only when it has subscribers,
 * so a caller can report that a destroy or change animation finished without knowing who listens.
 */
using System;
using UnityEngine;

namespace BlockBlast
{
	public class AnimationListener : MonoBehaviour
	{
		public void OnDestroyAnimFinishCall()
		{
			if (OnDestroyAnimFinish != null)
			{
				OnDestroyAnimFinish();
			}
		}

		public void OnChangeAnimFinishCall()
		{
			if (OnChangeAnimFinish != null)
			{
				OnChangeAnimFinish();
			}
		}

		public event Action OnDestroyAnimFinish;

		public event Action OnChangeAnimFinish;
	}
}
