using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sylevik.Core;

namespace Sylevik.Scenes
{
    /// <summary>
    /// Owns one view and a list of child controllers, and moves them through load, show, hide and
    /// unload. A controller only shows or hides its own children.
    /// </summary>
    public class ViewController : MonoBehaviour 
    {
	
	    public string viewName;
	    public string scene;
	    public PrefabReference prefab;

        public ViewTransition transition;
        public bool definesContainer;

        public bool additiveSceneLoad = true;

        public bool modal;

	    public enum UnloadAction {
		    Deactivate,  //Local view will be disabled upon unload
		    Destroy,     //Local view game object will be destroyed upon unload
		    None         //Local view will not be affected by unload, this is the responsibility of a parent controller
	    }
	
	    /// <summary>
	    /// Destroy clears view so the next LoadView builds a new instance. Deactivate keeps the
	    /// instance, and LoadView turns it back on.
	    /// </summary>
	    public UnloadAction unloadAction = UnloadAction.Destroy;
	
        public View view { get; protected set; }

        [System.NonSerialized]
        public List<ViewController> children = new List<ViewController>();
    
        public bool isViewLoading { get; protected set; }
        public bool isViewLoaded
        {
            get { return view != null; }
        }


        public bool isShowing { get; protected set; }
        public bool isBeingShown { get; protected set; }
        public bool isBeingHidden { get; protected set; }

        public ViewController parent { get; protected set; }

        /// <summary>
        /// Callbacks queued while a load is already under way. All of them fire once when that load
        /// completes.
        /// </summary>
        private List<System.Action> viewLoadedCallbacks = new List<System.Action>();

        public Hashtable viewData { get; set; }

        public ViewProvider viewProvider
        {
            get
            {
                return Locator.Get<ViewProvider>();
            }
        }



        /// <summary>
        /// Make sure the view is loaded (instantiated or instantiated through scene load).
        /// Fires callback when load is complete.
        /// </summary>
        /// <param name="callback"></param>
        public void LoadView(System.Action callback = null) 
        {
            if (callback != null)
            {
                viewLoadedCallbacks.Add(callback);
            }


            // A second call during a load only queues its callback. This keeps a slow scene load
            // from creating a second view.
            if (isViewLoading)
            {
                return;
            }

            isViewLoading = true;


            // An existing view counts as loaded at once, so callbacks run synchronously here.
            if (view != null)
            {
                //Already have a view instance, may have been disabled
                if (unloadAction == UnloadAction.Deactivate)
                {
                    view.gameObject.SetActive(true);
                }

                OnViewLoaded();
                return;
            }

            if (prefab != null && prefab.isSet)
            {
                LoadViewFromPrefab(prefab.prefab);
            }
            else if(!string.IsNullOrEmpty(scene))
            {
                LoadViewFromScene(scene);
            }
            else
            {
                Debug.LogWarning(name+": No view to show");
                // With no prefab and no scene the load still completes with view null, so queued
                // callbacks still run and transitions treat the view as absent.
                OnViewLoaded();
            }
        }

        /// <summary>
        /// Called on view load completion, trigger callbacks
        /// </summary>
        private void OnViewLoaded()
        {
            SetupView();

            //Notify callbacks
            for (int i = 0; i < viewLoadedCallbacks.Count; i++)
            {
                viewLoadedCallbacks[i]();
            }
            // The list is cleared after all callbacks have run. A callback added by LoadView
            // during this loop hits the early return, because the load is still flagged, and also
            // runs in this pass.
            viewLoadedCallbacks.Clear();
            // The flag is cleared after the callbacks, so a later LoadView starts a new load.
            isViewLoading = false;
        }

        protected virtual void LoadViewFromPrefab(GameObject prefab)
        {
            GameObject l_viewGO = GameObject.Instantiate(prefab);
            view = l_viewGO.GetComponent<View>();
            OnViewLoaded();
        }

        protected virtual void LoadViewFromScene(string scene)
        {
            SceneManager sceneMnger = Core.Locator.Get<SceneManager>();
            sceneMnger.LoadScene(scene, additiveSceneLoad, false, (ManagedScene s) => {
                // A cancelled load (null scene) still completes, with view null, as when there is
                // no view to show, so queued callbacks run and a later LoadView loads again.
                if (s != null)
                {
                    view = s.GetComponent<View>();
                }
                OnViewLoaded();
            });
        }
	
        #region view transitions

        public virtual void OnWillShow()
        {
            // Input stays off for the whole transition and comes back on in OnDidShow.
            SetInputEnabled(false);
            if (view != null)
            {
                view.OnWillShow();
            }

            isBeingShown = true;
            isShowing = false;
        }

        public virtual void OnDidShow()
        {
            SetInputEnabled(true);
            if (view != null)
            {
                view.OnDidShow();
            }

            isBeingShown = false;
            isShowing = true;
        }

        public virtual void OnWillHide()
        {
            SetInputEnabled(false);
            if (view != null)
            {
                view.OnWillHide();
            }

            isBeingHidden = true;
            isShowing = false;
        }

        public virtual void OnDidHide()
        {
            if (view != null)
            {
                view.OnDidHide();
            }

            isBeingHidden = false;
            isShowing = false;

            // Every completed hide unloads the view according to unloadAction.
            UnloadView();
        }

        #endregion

        /// <summary>
        /// Runs on every completed load, including reuse of an existing view, so the view always
        /// holds the current viewData.
        /// </summary>
        protected virtual void SetupView()
        {
            if (view != null)
            {
                view.controller = this;
                view.data = viewData;
            }
        }

        /// <summary>
        /// Unload the view associated with this controller.
        /// The behavior that handles this action is set in the UnloadAction enum.
        /// </summary>
        public void UnloadView()
        {
            if (view != null)
            {
                if (unloadAction == UnloadAction.Destroy)
                {
                    Destroy(view.gameObject);
                    view = null;
                }
                else if (unloadAction == UnloadAction.Deactivate)
                {
                    view.gameObject.SetActive(false);
                }
            }
        }


        /// <summary>
        /// Remove this view controller from its parent.
        /// The parent's RemoveChild(...) method will be called.
        /// </summary>
        public virtual void RemoveFromParent()
        {
            if (parent != null)
            {
                parent.RemoveChild(this);
            }
        }
	
        /// <summary>
        /// A chance to set input status on backend views.
        /// Can be used to lock views sporadically with confirmation dialogs or storefronts.
        /// </summary>
        /// <param name="enabled">If set to <c>true</c> enabled.</param>
        public void SetInputEnabled(bool enabled)
        {
            if (view != null)
            {
                view.inputEnabled = enabled;
            }
        }


        /// <summary>
        /// Add a ViewController as a child of self, taking care to 
        /// ensure proper cleanup is handled.
        /// </summary>
        /// <param name="ctrl"></param>
        public virtual void AddChild(ViewController ctrl)
        {
            // Re-adding an existing child does nothing, so children never holds duplicates. A
            // controller that belongs to another parent is detached from it first.
            if(ctrl.parent != this)
            {
                ctrl.RemoveFromParent();
                ctrl.parent = this;

                // Moving the transform as well keeps the scene hierarchy matching the controller
                // tree.
                ctrl.transform.parent = transform;


                //Add to container
                children.Add(ctrl);
            }
        }


        /// <summary>
        /// Remove a ViewController from self, taking care
        /// to prevent memory leaks.
        /// </summary>
        /// <param name="ctrl"></param>
        public virtual void RemoveChild(ViewController ctrl)
        {
            if (ctrl.parent == this)
            {
                ctrl.parent = null;
                // Unparents the transform to the scene root. The object itself is not destroyed.
                ctrl.transform.parent = null;

                children.Remove(ctrl);
            }
        }


        public virtual ViewController GetChild(string name)
        {
            for (int i = 0; i < children.Count; i++)
            {
                // Matches viewName, the name a view is shown under and made from by ViewProvider.
                if (children[i].viewName == name)
                {
                    return children[i];
                }
            }
            return null;
        }

        public virtual void ShowViewController(string name, bool animated = true)
        {
            ViewController viewCtrl = GetChild(name);
            // An existing child with this name is reused. Otherwise a fresh copy is taken from the
            // ViewProvider. If none is found, nothing is shown.
            if (viewCtrl == null)
            {
                //Find the view controller in the ViewProvider using the name 
                if (viewProvider != null)
                {
                    viewCtrl = viewProvider.InstantiateViewController(name);
                }
                else
                {
                    Debug.LogWarning("Could not find ViewProvider, will not be able to find view's by name", this);
                }
            }

            if (viewCtrl != null)
            {
                ShowViewController(viewCtrl, animated);
            }
        }

        /// <summary>
        /// Attempts to hide a view controlelr from this view coontroller with the specified name.
        /// </summary>
        /// <param name="name">Name of the child view controller.</param>
        public virtual bool HideViewController(string name, bool animated = true)
        {
            ViewController viewCtrl = GetChild(name);
            if (viewCtrl != null)
            {
                HideViewController(viewCtrl, animated);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Show the view controller with the specified `ctrl`.
        /// </summary>
        /// <param name="ctrl">Ctrl.</param>
        /// <param name="animated">If set to <c>true</c> animated.</param>
        public virtual void ShowViewController(ViewController ctrl, bool animated = true)
        {
            //Make sure it's a child
            AddChild(ctrl);

            //if the view we're presenting is modal, block input to views underneath 
            if (ctrl.modal)
            {
                // Input on this controller's own view is turned off before loading, so it stays
                // blocked while the modal loads.
                SetInputEnabled(false);
            }

            //Force load the view
            ctrl.LoadView(()=> {
                
                //Perform the transition
                TransitionViewController(null, ctrl, animated);

            });
        }

        /// <summary>
        /// Hide the specified view controller `ctrl` from the stack.
        /// </summary>
        /// <param name="ctrl">Ctrl.</param>
        /// <param name="animated">If set to <c>true</c> animated.</param>
        public virtual void HideViewController(ViewController ctrl, bool animated = true)
        {
            //Detach from parent
            RemoveChild(ctrl);

            //if the view being dismissed is modal, renable input to views underneath 
            if (ctrl.modal && !children.Exists(c => c.modal))
            {
                // Input comes back only once no other modal child is open.
                SetInputEnabled(true);
            }

            //Perform the transition
            TransitionViewController(ctrl, null, animated);
        }

        /// <summary>
        /// Returns false and does nothing when either side is already mid-transition. Missing
        /// controllers, or controllers without a view, are skipped rather than rejected.
        /// </summary>
        public virtual bool TransitionViewController(
            ViewController a, 
            ViewController b, 
            bool animated = true)
        {

            //Check if we can 
            bool aExists = a != null && a.view != null;
            bool bExists = b != null && b.view != null;

            if (aExists)
            {
                if (a.isBeingHidden || a.isBeingShown)
                {
                    //Prevent other transitions from occuring
                    return false;
                }
            }

            if (bExists)
            {
                if (b.isBeingHidden || b.isBeingShown)
                {
                    //Prevent other transitions from occuring
                    return false;
                }
            }


            // The incoming view's transition and show duration win. The outgoing view's transition
            // and hide duration are used only when the incoming one has none.
            ViewTransition transitionToUse = null;
            float duration = 0f;

            if (animated)
            {
                //Determine which transition to use
                if (bExists)
                {
                    //Showing new view controller
                    transitionToUse = b.transition;
                    if (transitionToUse != null)
                    {
                        duration = transitionToUse.showDuration;
                    }
                }

                if (transitionToUse == null && aExists)
                {
                    //Hiding existing view controller
                    transitionToUse = a.transition;
                    if (transitionToUse != null)
                    {
                        duration = transitionToUse.hideDuration;
                    }
                }

                if(transitionToUse == null)
                {
                    // With no transition on either side, the change falls back to the instant
                    // path.
                    animated = false;
                }
            }

            //Completion of transition
            System.Action CompleteTransition = () =>
            {
                if (aExists)
                {
                    // The duration is reset before the Did callbacks, so views read zero once they
                    // are settled.
                    a.view.transitionDuration = 0;
                    a.OnDidHide();
                }

                if (bExists)
                {
                    b.view.transitionDuration = 0;
                    b.OnDidShow();
                }
            };

            //The amp-up to the transition to start 
            if (animated)
            {
                // The prefab transition is cloned because the instance destroys itself after it
                // finishes.
                ViewTransition transition = GameObject.Instantiate<ViewTransition>(transitionToUse);

                if (aExists)
                {
                    // The duration is set before OnWillHide and OnWillShow so the views can read
                    // it from those callbacks.
                    a.view.transitionDuration = duration;
                    a.OnWillHide();
                }
		
                if (bExists)
                {
                    b.view.transitionDuration = duration;
                    b.OnWillShow();
                }
                transition.Animate(a, b, duration, CompleteTransition);
            }
            else
            {
                if (aExists)
                {
                    a.OnWillHide();
                }
		
                if (bExists)
                {
                    b.OnWillShow();
                }

                // The non-animated path still fires Will before Did, keeping the flag and input
                // sequence the same as the animated path.
                CompleteTransition();
            }

            return true;
        }
    }
}
