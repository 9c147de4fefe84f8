/*
 * Runs a tutorial as an ordered list of step factories, each returning a promise, which subclasses
 * fill in their constructors. Start resumes at the step index saved in TutorialProgress. Each
 * resolved step raises the saved index by one and starts the next, and the promise Start returned
 * resolves after the last step. Steps built from WaitForAppLaunched and ShowDialogue register
 * their promises as current, so Stop can reject them together with the overall promise, which
 * halts the chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Content;
using Common.Repositories;
using CalvaVan.Utils;
using RSG;
using UnityEngine;
using Zenject;

namespace SeldeTra.Tutorial
{
  public abstract class BaseTutorialSequence : ITutorialSequence
  {
    protected QuavaVioDidLaunchSignal _quavaVioDidLaunchSignal;
    /// <summary>
    /// Filled by the subclass constructor; the saved progress is an index into this list.
    /// </summary>
    protected List<Func<IPromise>> _sequenceSteps;

    private CharacterMessageController _characterMessageController;
    private TutorialDialogueRepository _tutorialDialogueRepository;

    private TutorialProgress _tutorialProgress;
    private Promise _progressPromise;

    /// <summary>
    /// Promises of the step now running; each one removes itself when it settles.
    /// </summary>
    private HashSet<IRejectable> _currentStepPromises;

    public bool IsStopped { get; private set; }

    [Inject]
    private void Construct(QuavaVioDidLaunchSignal quavaVioDidLaunchSignal, CharacterMessageController characterMessageController,
                           TutorialDialogueRepository tutorialDialogueRepository, TutorialProgress tutorialProgress)
    {
      _quavaVioDidLaunchSignal = quavaVioDidLaunchSignal;
      _characterMessageController = characterMessageController;
      _tutorialDialogueRepository = tutorialDialogueRepository;
      _tutorialProgress = tutorialProgress;
      _currentStepPromises = new HashSet<IRejectable>();
    }

    public virtual IPromise Start()
    {
      IsStopped = false;

      int stepsCount = _sequenceSteps.Count;
      // Saved progress is capped at the step count. With 2 steps, a saved 5 becomes 2 and resolves
      // at once, while a saved 1 starts the second step.
      var progress = Mathf.Min(_tutorialProgress.GetProgress(this), stepsCount);

      if (progress >= stepsCount)
      {
        return Promise.Resolved();
      }

      _progressPromise = new Promise();
      // Stop rejects this promise, and the Catch turns that into a log message.
      _progressPromise.Catch(ex => { Debug.Log("Tutorial cancelled"); });
      _progressPromise.Done();

      StartStep(progress);

      return _progressPromise;
    }

    public void Stop()
    {
      CancelCurrentStep();	
      // Rejects the promise Start returned, so whoever waits on it is not left waiting.
      if (_progressPromise != null && _progressPromise.CurState == PromiseState.Pending)
      {
        _progressPromise.Reject(new Exception("Cancelled tutorial " + GetType().Name));
      }
      IsStopped = true;
    }
    
    public bool IsComplete()
    {
      return _tutorialProgress.GetProgress(this) >= _sequenceSteps.Count; 
    }

    public string GetId()
    {
      return GetType().Name;
    }

    /// <summary>
    /// Finally drops the promise from the set however it settles, so the set holds only unsettled
    /// step promises.
    /// </summary>
    protected Promise GetStepPromise()
    {
      var p = new Promise();
      p.Finally(() => { _currentStepPromises.Remove(p); });
      _currentStepPromises.Add(p);
      return p;
    }

    protected Promise<T> GetStepPromise<T>()
    {
      var p = new Promise<T>();
      p.Finally(() => { _currentStepPromises.Remove(p); });
      _currentStepPromises.Add(p);
      return p;
    }

    /// <summary>
    /// Resolves on a launch of this app only; launches of other apps are ignored. The handler is
    /// removed in Finally, so it goes away both on resolve and when Stop rejects the promise.
    /// </summary>
    protected IPromise WaitForAppLaunched(SeldeTraettings app)
    {
      var p = GetStepPromise();
      
      void Act(SeldeTraettings launchedApp)
      {
        if (app == launchedApp)
        {
          p.Resolve();
        }
      }
      _quavaVioDidLaunchSignal.Event += Act;
      p.Finally(() =>
      {
	      if (_quavaVioDidLaunchSignal != null)
	      {
        	_quavaVioDidLaunchSignal.Event -= Act;
	      }
      });
      
      return p;
    }

    protected IPromise ShowDialogue(string tag)
    {
      var dialogues = _tutorialDialogueRepository.GetDialogueForTag(tag);
      // With no dialogue for the tag, the step resolves at once and nothing is shown.
      if (dialogues == null || !dialogues.Any())
      {
        return Promise.Resolved();
      }
      // A step promise, so Stop rejects it; dialogues tapped away after that finish nothing.
      var p = GetStepPromise();
      // The pending check skips resolving a promise that Stop has already rejected.
      _characterMessageController.ShowDialogues(dialogues).Done(() => { if (p.CurState == PromiseState.Pending) p.Resolve(); });
      return p;
    }

    private void CompleteStep()
    {
      // Advances from the stored progress, not from a step index. With 2 steps, finishing step 0
      // stores 1 and starts step 1; finishing that stores 2, IsComplete holds and the overall
      // promise resolves.
      var progress = _tutorialProgress.GetProgress(this) + 1;

      _tutorialProgress.SetProgress(this, progress);

      if (IsComplete())
      {
        _progressPromise.Resolve();
      }
      else
      {
        StartStep(progress);
      }
    }

    private void StartStep(int step)
    {
      // A step is built only when it starts, so its signal handlers subscribe now. Catch logs a
      // rejection, and CompleteStep runs only on resolve.
      var promise = _sequenceSteps[step]();
	promise.Catch(ex => { Debug.Log($"Cancelled tutorial step {GetType().Name}"); });
      promise.Done(CompleteStep);
    }
    
    private void CancelCurrentStep()
    {
      Exception exception = new Exception("Cancelled tutorial " + GetType().Name);
      // Iterates a copy, because each Reject runs that promise's Finally, which removes it from
      // the set.
      foreach (var promise in _currentStepPromises.ToArray())
      {
        promise.Reject(exception);
      }

      _currentStepPromises.Clear();
    }
  }
}
