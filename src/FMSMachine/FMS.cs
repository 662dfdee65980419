/*
 * Runs a state machine that is itself a state. Each state, modal, transition and loader is a
 * prefab loaded from Resources under "<own StateName>/" plus a subfolder and an ID, and then
 * instantiated under this object. Init must run first, because it sets that root folder and
 * activates the first state. The ChangeState overloads exit the current state through its
 * asynchronous Exit callback. They then swap states directly, through a covering transition,
 * through a preloader, or by loading a scene. While a transition or preloader runs, lockTransition
 * makes the ChangeState overloads return without doing anything. OnBeforeChange receives the
 * outgoing state and OnAfterChange the incoming one.
 */
using System;
using UnityEngine;
using System.Diagnostics;

namespace FMSMachine
{
    public class FMS : FMSState
    {
        /*<summary> 
        * Resource folder must be the same name of State:
        * e.g: If State name is "MenuState" , it will find assets into "Resource/MenuState/" folder.
        *</summary>
        *
        */ 

        const string MODAL_FOLDER = "Modal/";
        const string TRANSITION_FOLDER = "Transitions/";
        const string STATE_FOLDER = "States/";
        const string PRELOADER_FOLDER = "Loader/";

        FMSState currentState;
        FMSState activedModal;
        bool lockTransition;
        string ROOT_FOLDER;
        FMSTransition transition;
        public Action<FMSState> OnBeforeChange;
        public Action<FMSState> OnAfterChange;

        public FMS() { }

        public FMSState GetActiveState()
        {
            return currentState;
        }

        public void Init(string initialState)
        {
            // If this object is named "MainFSM(Clone)", StateName gives "MainFSM", so a state
            // "Menu" is loaded from "MainFSM/States/Menu".
            ROOT_FOLDER = StateName+"/";
            ChangeState(initialState);
        }

        public void ChangeState(string stateID)
        {
            // A request made while locked is dropped, not queued.
            if (lockTransition) return;
           
            if(currentState != null)
            {
                if (currentState.StateName != stateID)
                {
                    BeforeChange();
                    UnityEngine.Debug.Log(stateID);
                    currentState.Exit(() =>
                    {
                        // DisposeState returns this, so the next state is activated only after the
                        // old one's exit callback has fired and it has been disposed.
                        DisposeState(currentState).ActiveNextState(stateID);
                    });
                }
                else
                    UnityEngine.Debug.Log("FMS:ChangeState => State already activated");
            }
            else 
            {
                BeforeChange();
                ActiveNextState(stateID);
            }
        }

        public void Reload()
        {
            // Uses the instance name minus "(Clone)" as the prefab ID to load a fresh copy of the
            // same state.
            string stateID = currentState.name.Replace("(Clone)", string.Empty);
            
            if(currentState != null)
            {
                BeforeChange();
                currentState.Exit(() =>
                {
                    // Passing true marks the new instance with IsReloaded before its Init runs.
                    DisposeState(currentState).ActiveNextState(stateID,true);
                });
            }
            else
            {
                BeforeChange();
                ActiveNextState(stateID);
            }

        }

        public void Reload(string preloaderID)
        {
            string stateID = currentState.name.Replace("(Clone)", string.Empty);

            BeforeChange();
            // OnBeforeChange fires here and again inside ActivePreloader's non-scene branch.
            ActivePreloader(preloaderID, stateID);

        }

        public void ChangeState(string stateID,string transitionType)
        {
            if (lockTransition) return;
            
            // With no current state there is nothing to exit, so the transition starts at once
            // with a null state to dispose.
            if (currentState == null || currentState.StateName != stateID)
            {
                if(currentState != null)
                {
                    BeforeChange();

                    currentState.Exit(() =>
                    {
                        ActiveTransition(transitionType,currentState, stateID);
                    });
                }else
                {
                    BeforeChange();
                    ActiveTransition(transitionType,currentState, stateID);
                }

            }
            else
                UnityEngine.Debug.Log("FMS:ChangeState=>State already activated");
        }

        public void ChangeState(string stateID,bool isScene)
        {
            if (lockTransition) return;
           
            if (currentState == null || currentState.StateName != stateID) 
            {
                // With no current state this overload does nothing.
                if(currentState != null)
                {
                    BeforeChange();

                    currentState.Exit(() =>
                    {
                        LoadLevelScene(stateID);
                    });
                }
            }
            else
                UnityEngine.Debug.Log("FMS:ChangeState=>State already activated");
        }

        void LoadLevelScene(string sceneID)
        {
            DisposeState(currentState);
            // Disposes the old state before the scene load, then hands the FMSState that
            // FindObjectOfType returns to ActiveNextState.
            UnityEngine.Application.LoadLevel(sceneID);

            ActiveNextState(FindObjectOfType(typeof(FMSState)) as FMSState);

        }

        public void ChangeState(string stateID, string preloaderID, bool isScene)
        {
            if (lockTransition) return;

            if (currentState == null || currentState.StateName != stateID)
            {
                if (currentState != null)
                {
                    BeforeChange();
                    currentState.Exit(() =>
                    {
                        ActivePreloader(preloaderID, stateID, isScene);
                    });
                }
                else
                {
                    BeforeChange();
                    ActivePreloader(preloaderID, stateID, isScene);
                }
            }
            else
                UnityEngine.Debug.Log("FMS:ChangeState=>State already activated");
        }

        public override void OnPause()
        {  
            // Forwards the pause only once, while the current state is not already paused.
            if (currentState != null && !currentState.isPaused)
            {
                currentState.Pause();
            }
        }

        public void BeforeChange()
        {
            // Called before currentState changes, so listeners get the outgoing state, or null on
            // the first change.
            if (OnBeforeChange != null)
                OnBeforeChange(currentState);
        }

        public void AfterChange()
        {
            // Called after SetState, so listeners get the incoming state.
            if (OnAfterChange != null)
                OnAfterChange(currentState);
        }

        #region Transition
        /// <summary>
        /// Active the first Transition
        /// </summary>
        void ActiveTransition(string transitionType, FMSState beforeState, string newStateID)
        {
            var transition = GetTransitionByID(transitionType);

            // The lock is released only in the TransitionOut callback, so a transition that never
            // calls back leaves the machine locked.
            lockTransition = true;
            transition.TransitionIn(() =>
            {
                // The old state is disposed and the new one activated while the transition covers
                // the screen.
                DisposeState(beforeState);

                ActiveNextState(newStateID);

                transition.TransitionOut(() =>
                {
                    DisposeTransition(transition);
                    lockTransition = false;
                });

            });
        }

        void ActivePreloader(string preloaderType, string newStateID,bool isScene = false)
        {
            var preloader = GetPreloaderByID(preloaderType);

            lockTransition = true;
            // The loader is found under "<root>/Loader/<ID>" and stays locked until its own
            // TransitionOut completes.
            preloader.TransitionIn(() =>
            {
                DisposeState(currentState);

                if(!isScene)
                {
                    BeforeChange();
                    ActiveNextState(newStateID);

                    //Active Loader Transition Out
                    preloader.TransitionOut(() =>
                    {
                        DisposeTransition(preloader);
                        lockTransition = false;
                    });
                }else
                {
                    // In scene mode the loader's Load coroutine runs on this component. The new
                    // state comes from GetNewState and is activated only after TransitionOut,
                    // whereas the non-scene branch activates it before TransitionOut.
                    StartCoroutine(preloader.Load(() =>
                    {
                        preloader.TransitionOut(() =>
                        {
                            BeforeChange();
                            ActiveNextState(preloader.GetNewState());
                            DisposeTransition(preloader);
                            lockTransition = false;
                        });
                    }));
                } 
            });
        }

        FMS DisposeState(FMSState state)
        {
            // Every state change also unloads unused Resources assets and forces a garbage
            // collection.
            if (state != null)
                state.Dispose();
    
            state = null;
            Resources.UnloadUnusedAssets();
            GC.Collect();

            return this;
        }

        FMS DisposeTransition(FMSTransition transition)
        {
            if (transition != null)
                transition.Dispose();

            return this;
        }

        FMS DisposePreloader(FMSLoader preloader)
        {
            if (preloader != null)
                preloader.Dispose();

            return this;
        }

        #endregion

        public FMSState ActiveModal(string stateID)
        {
            activedModal = GetModalByID(stateID);

            // Requires a current state; the modal is parented under it. A missing modal asset
            // makes GetModalByID return null.
            activedModal.transform.parent = currentState.transform;
            
            activedModal.gameObject.SetActive(true);
            // Modals get BeforeInit and then Init, whereas states activated through
            // ActiveNextState get only Init.
            activedModal.BeforeInit();
            activedModal.Init();

            return activedModal;
        }

        public void DeactivedModal()
        {
            if(activedModal != null)
            {
                FMSState modal = activedModal;
                activedModal.Exit(() =>
                {
                    DestroyModal(modal);
                });
            }
            // Cleared at once, while the modal's exit may still be running; the callback keeps its own
            // reference.
            activedModal = null;
        }

        void DestroyModal(FMSState modal)
        {
            // The isDisposed check keeps a modal from being disposed twice.
            if(!modal.isDisposed)
                modal.Dispose();

            modal = null;
        }

        void ActiveNextState(string nextStateID,bool isReloaded = false)
        {
            ActiveNextState(GetStateByID(nextStateID),isReloaded);
        }

        void ActiveNextState(FMSState state, bool isReloaded = false)
        {
            // The state is stored before AfterChange, so listeners see it as current.
            SetState(state);

            // Root looks for an FMS on the state's transform root, and the state is reparented
            // here only when none is found.
            if(state.Root == null)
                state.transform.parent = gameObject.transform;

            AfterChange();

            // Set before Init so the state can branch on whether it was reloaded.
            state.IsReloaded = isReloaded;

            state.Init();        
        }

        //Private Methods
        private void SetState(FMSState state)
        {
            currentState = state;
        }

        private FMSState GetStateByID(string id)
        {
            // E.g. "MainFSM/" + "States/" + "Menu".
            return GetAssetByURL<FMSState>(ROOT_FOLDER + STATE_FOLDER + id, gameObject.transform,false);
        }

        private FMSState GetModalByID(string id)
        {
            return GetAssetByURL<FMSState>(ROOT_FOLDER + MODAL_FOLDER + id, gameObject.transform, false);
        }

        private FMSTransition GetTransitionByID(string id)
        {
            return GetAssetByURL<FMSTransition>(ROOT_FOLDER + TRANSITION_FOLDER + id, gameObject.transform, true);
        }

        private FMSLoader GetPreloaderByID(string id)
        {
            return GetAssetByURL<FMSLoader>(ROOT_FOLDER + PRELOADER_FOLDER + id, gameObject.transform, true);
        }

        T GetAssetByURL<T>(string path, Transform parent, bool actived) where T : Component
        {
            var obj = Resources.Load(path);

            // A missing asset logs an error and returns null.
            if (obj == null)
            {
                UnityEngine.Debug.LogError("FMS:GetAssetByURL=>Asset Not Found, URL =>" + path);
                return null;
            }
            else
            {
                // The prefab's root object must carry a T component.
                var state = (Instantiate(obj) as GameObject).GetComponent<T>();
                state.gameObject.transform.parent = parent;

                return state;
            }
        }

    }
}
