/*
 * States carry entry and exit activities and ordered transitions guarded by boolean activities.
 * StateMachine.Execute walks from an initial state until it reaches a final state or cannot
 * continue.
 */
namespace PelreLin.FenlaRex.CommonUtilities.StateMachine
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  public abstract class Activity
  {
    public State Owner { get; set; }

    public abstract void Execute();

    protected Activity(State owner)
    {
      Owner = owner;
    }
  }

  public abstract class ActivityWithParameter<T1>
  {
    public State Owner { get; set; }

    public abstract T1 Execute();

    protected ActivityWithParameter()
    {
    }
    protected ActivityWithParameter(State owner)
    {
      Owner = owner;
    }
  }

  public class State
  {
    public string DisplayName { get; set; }
    public Activity Entry { get; set; }
    public Activity Exit { get; set; }
    public bool IsFinal { get; set; }
    public List<Transition> Transitions { get; set; }
    public List<IVariable> Variables { get; set; } = new List<IVariable>();
  }

  public sealed class Transition
  {
    public string DisplayName { get; set; }
    public ActivityWithParameter<bool> Condition { get; set; }
    public Activity Action { get; set; }
    public State To { get; set; }
    public State Source { get; set; }
  }

  public class StateMachine
  {
    protected State _currentStep;

    public StateMachine()
    {
    }
    public StateMachine(State initialState)
    {
      _currentStep = initialState;
    }

    public void Execute()
    {
      // Each pass runs the current state's Entry, then takes the first transition whose Condition
      // is null or true, running its Action and then the state's Exit before moving to To. A state
      // without Entry or transitions stops the walk, and so does a null To. If no condition holds,
      // the same Entry runs again on the next pass.
      while (_currentStep != null && !_currentStep.IsFinal)
      {
        if (_currentStep.Entry == null)
        {
          break;
        }

        _currentStep.Entry.Execute();

        if (_currentStep.Transitions == null || !_currentStep.Transitions.Any())
        {
          break;
        }

        foreach (Transition transition in _currentStep.Transitions)
        {
          if (transition.Condition == null || transition.Condition.Execute())
          {
            transition.Action?.Execute();
            _currentStep.Exit?.Execute();
            _currentStep = transition.To;

            break;
          }
        }
      }

      // A final state's Entry runs once here; its Exit and transitions are never used.
      if (_currentStep != null && _currentStep.IsFinal)
      {
        _currentStep.Entry?.Execute();
      }
    }
  }
}
