/*
 * Holds a Blazor wizard's steps and moves through them in order. Child steps add themselves
 * through RegisterStep, and the first one registered becomes current. GoNext and GoBack set the
 * step being left to Idle if it was running, and start the newly entered step if it has never been
 * entered. CanGoNext allows a forward move only once the current step is optional or has passed.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using PrilaTo.Core.Razor.Wizard.Components;
using PrilaTo.Core.Razor.Wizard.Enums;

namespace PrilaTo.Core.Razor.Wizard
{
	public partial class Wizard
	{
		#region Fields and Properties
		[Parameter] public bool ShowArrows { get; set; }
		[Parameter] public bool ShowDefaultActions { get; set; } = true;
		[Parameter] public bool ShowHeading { get; set; } = true;
		[Parameter] public bool ShowSubHeading { get; set; } = true;
		[Parameter] public bool ShowVerticalProgress { get; set; } = true;
		[Parameter] public bool ShowHorizontalProgress { get; set; } = true;
		[Parameter] public string Heading { get; set; } = string.Empty;
		[Parameter] public string SubHeading { get; set; } = string.Empty;
		[Parameter] public Typo HeadingTypo { get; set; } = Typo.h3;
		[Parameter] public Typo SubHeadingTypo { get; set; } = Typo.body1;
		[Parameter] public ProgressType ProgressType { get; set; }
		[Parameter] public RenderFragment? ChildContent { get; set; }
		[Parameter] public RenderFragment? WelcomeContent { get; set; }
		[Parameter] public RenderFragment? HeadingContent { get; set; }
		[Parameter] public RenderFragment? ActionsContent { get; set; }
		[Parameter] public RenderFragment? CompletedContent { get; set; }
		[Parameter] public EventCallback OnCompleted { get; set; }
		/// <summary>
		/// Steps in registration order; CurrentStepIndex points into this list and stays -1 until a
		/// step is registered.
		/// </summary>
		private readonly List<WizardStep> _steps = [];
		private int _currentStepIndex = -1;
		#endregion

		#region Presenter
		public List<WizardStep> Steps => _steps;
		public int CurrentStepIndex
		{
			get => _currentStepIndex;
			set
			{
				// Out-of-range values are dropped without error, so a move past either end leaves
				// the same step current.
				if (value >= 0 && value < _steps.Count)
				{
					_currentStepIndex = value;
				}
			}
		}

		public WizardStep? CurrentStep => CurrentStepIndex >= 0 && CurrentStepIndex < _steps.Count 
			? _steps[CurrentStepIndex] 
			: null;
		#endregion

		#region Interactor

		#region Internal Methods / Api
		internal void RegisterStep(WizardStep step)
		{
			_steps.Add(step);
			// Only the first registration moves the index from -1 to 0; later steps are appended
			// behind it.
			if (CurrentStepIndex < 0)
			{
				CurrentStepIndex = 0;
			}
			StateHasChanged();
		}

		public void OnStepStateChanged()
		{
			// InvokeAsync runs the re-render on the component's dispatcher, so steps can report a
			// change from outside the render context.
			InvokeAsync(StateHasChanged);
		}

		public bool CanGoBack()
		{
			return CurrentStepIndex > 0;
		}

		public bool CanGoNext()
		{
			// With three steps at index 1, 1 < 2 holds and Next is allowed if step 1 is optional
			// or passed; at index 2, the last step, it is never allowed.
			if (CurrentStepIndex < _steps.Count - 1 && CurrentStep is not null)
			{
				if (CurrentStep.Optional || CurrentStep.TestState == TestState.Passed)
				{
					return true;
				}
			}
			return false;
		}

		public void GoBack()
		{
			if (CurrentStep is null)
			{
				return;
			}

			// A step left while running goes back to Idle; other states such as Passed are kept.
			if (CurrentStep.TestState == TestState.Running)
			{
				CurrentStep.TestState = TestState.Idle;
			}

			CurrentStepIndex--;

			if (CurrentStep is null)
			{
				return;
			}

			// A step whose state still holds the enum default has never been entered, so it starts
			// running; a step visited earlier keeps its state.
			if (CurrentStep.TestState == default)
			{
				CurrentStep.TestState = TestState.Running;
			}
		}

		public void GoNext()
		{
			if (CurrentStep is null)
			{
				return;
			}

			if (CurrentStep.TestState == TestState.Running)
			{
				CurrentStep.TestState = TestState.Idle;
			}

			CurrentStepIndex++;

			if (CurrentStep is null)
			{
				return;
			}

			if (CurrentStep.TestState == default)
			{
				CurrentStep.TestState = TestState.Running;
			}
		}

		private async void Complete()
		{
			// Tells the parent that the wizard has finished.
			await OnCompleted.InvokeAsync();
		}


		#endregion

		#endregion
	}
}
