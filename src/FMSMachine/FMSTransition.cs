/*
 * Transition hooks for FMS, each of which calls its callback at once by default. The loader
 * variant adds a Load coroutine and the scene state it produces, both null until overridden.
 */
using System;
using System.Collections.Generic;
using FMSMachine.Core;
using System.Collections;

namespace FMSMachine
{
    public class FMSLoader : FMSTransition
    {
        public virtual IEnumerator Load(Action OnLoadComplete) { return null; }

        public virtual FMSState GetNewState()
        {
            return null;
        }
    }

    public class FMSTransition : BaseFMSItem
    {
        public virtual void TransitionIn(Action OnTransitionInComplete)
        {
            // Unlike TransitionOut, a null callback is tolerated here.
            if (OnTransitionInComplete != null)
                OnTransitionInComplete();
        }

        public virtual void TransitionOut(Action OnTransitionOutComplete)
        {
            OnTransitionOutComplete();
        }
    }
}
