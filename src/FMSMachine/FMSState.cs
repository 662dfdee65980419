/*
 * Base state driven by FMS. Exit hands its callback to TransitionOut, which subclasses override to
 * animate. They must call the callback, or the machine never continues to the next state. Name
 * helpers turn an instance name back into its prefab ID.
 */
using System;

using FMSMachine.Core;
using UnityEngine;

namespace FMSMachine
{
    public class FMSState : BaseFMSItem
    {
        FMS _root;
        bool _reload = false;

        public virtual void BeforeInit()
        {
            Debug.Log("BeforeInit");
        }

        public override void Init()
        {
            base.Init();
        }
        #region Transition

        public void Exit(Action OnExitComplete)
        {
            TransitionOut(OnExitComplete);
        }

        protected virtual void TransitionOut(Action OnTransitionOutComplete)
        {
            OnTransitionOutComplete();
        }
        #endregion

        public string NormalizedName
        {
            // "Menu(Clone)" becomes "Menu<Current>".
            get { return name.Replace("(Clone)", "<Current>"); }
        }

        public string StateName
        {
            // Strips both markers, so "Menu(Clone)" and "Menu<Current>" both give "Menu".
            get { return name.Replace("(Clone)", string.Empty).Replace("<Current>", string.Empty); }
        }

        public FMS Root
        {
            get
            {
                // Cached after the first hit; while no FMS is found on the transform root, each
                // read looks again.
                if(_root == null)
                    _root = transform.root.GetComponent<FMS>();

                return _root;
            }
        }

        public bool IsReloaded
        {
            get
            {
                return _reload;
            }
            set
            {
                _reload = value;
            }
        }
    }
}
