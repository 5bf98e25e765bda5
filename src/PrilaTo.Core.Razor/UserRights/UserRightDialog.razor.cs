/*
 * A MudBlazor dialog, built in C# instead of Razor markup, that shows one user right and lets the
 * user grant or revoke it for user groups and for single users. On initialization it loads the
 * right by its type, then builds an administrator group and the real groups with their members.
 * Next it builds the individual users, each linked to the groups that list them as members, and
 * finally marks which groups and individuals already hold the right. The render methods read the
 * three private fields and show skeleton placeholders while a list is still null. Each toggle
 * calls the service at once and changes the local flag only after that call returns, and the back
 * arrow closes the dialog with an Ok result.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using PrilaTo.Core.Dto.Models;
using PrilaTo.Core.Razor.Lists;
using PrilaTo.Core.Razor.Services;
using PrilaTo.UserRight.Dto;
using MudBlazor;

namespace PrilaTo.Core.Razor.UserRights;

/// <summary>
/// Holds the loaded right and the two selection lists as mutable component state; every render and
/// every toggle handler works on the same objects.
/// </summary>
public class UserRightDialog : ComponentBase
{
	[CascadingParameter]
	private IMudDialogInstance MudDialog { get; set; } = null!;

	[Parameter]
	[EditorRequired]
	public string UserRightType { get; set; } = string.Empty;

	[Inject]
	private MsLoggingService<UserRightDialog> MsLogging { get; set; } = null!;

	[Inject]
	private UserService UserService { get; set; } = null!;

	[Inject]
	private MsUserRightService UserRightService { get; set; } = null!;

	/// <summary>
	/// Stays null until OnInitializedAsync loads the right; both toggle handlers and both "with
	/// user right" loaders return early while it is null.
	/// </summary>
	private MsUserRightDto? _msUserRightDto = null!;
	/// <summary>
	/// Null means groups are not loaded yet, and the group column then renders skeletons.
	/// AddAdministratorGroupAsync creates the list before anything else runs, so once loading
	/// starts it is non-null.
	/// </summary>
	private List<UserGroup>? _userGroups;
	/// <summary>
	/// Null means individuals are not loaded, so the user column renders skeletons; it stays null
	/// if the right lookup fails or GetAllIndividualUsersAsync returns null.
	/// </summary>
	private List<Individual>? _individuals;

	/// <summary>
	/// The sequence numbers are fixed literals because Blazor's diffing matches frames by sequence.
	/// Each section is handed to MudDialog as a RenderFragment delegate, so it is rebuilt from the
	/// current fields on every render.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudDialog>(0);
		builder.AddAttribute(1, "TitleContent", (RenderFragment)BuildTitle);
		builder.AddAttribute(2, "DialogContent", (RenderFragment)BuildDialogContent);
		builder.AddAttribute(3, "DialogActions", (RenderFragment)BuildDialogActions);
		builder.CloseComponent();
	}

	/// <summary>
	/// The back arrow is the only control in the title and calls Submit, so leaving this way closes
	/// the dialog as Ok. The caption renders empty while _msUserRightDto is still null.
	/// </summary>
	private void BuildTitle(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudStack>(0);
		builder.AddComponentParameter(1, "Row", true);
		builder.AddComponentParameter(2, "AlignItems", AlignItems.Center);
		builder.AddAttribute(3, "ChildContent", (RenderFragment)(titleRow =>
		{
			titleRow.OpenComponent<MudIconButton>(0);
			titleRow.AddComponentParameter(1, "Icon", "material-symbols-outlined/arrow_back_ios");
			titleRow.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
			titleRow.CloseComponent();

			titleRow.OpenComponent<MudStack>(3);
			titleRow.AddComponentParameter(4, "Spacing", 0);
			titleRow.AddAttribute(5, "ChildContent", (RenderFragment)(titleTexts =>
			{
				AddText(titleTexts, 0, Typo.body1, "Benutzerrecht", color: Color.Dark);
				AddText(titleTexts, 1, Typo.h5, _msUserRightDto?.Caption);
			}));
			titleRow.CloseComponent();
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// An intro text spans the full 12-column row, followed by two half-width columns. The columns
	/// get sequences 3 and 4 so they follow the intro's frames.
	/// </summary>
	private void BuildDialogContent(RenderTreeBuilder builder)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "userright-dialog mud-height-full px-4 pb-4");
		builder.OpenComponent<MudGrid>(2);
		builder.AddComponentParameter(3, "Class", "mud-height-full");
		builder.AddAttribute(4, "ChildContent", (RenderFragment)(grid =>
		{
			grid.OpenComponent<MudItem>(0);
			grid.AddComponentParameter(1, "xs", 12);
			grid.AddAttribute(2, "ChildContent", (RenderFragment)(intro =>
				AddText(intro, 0, Typo.body1, "Weise das Benutzerrecht bestimmten Gruppen oder Benutzern zu, um sicherzustellen, dass nur autorisierte Nutzer Zugriff auf diese Funktion haben.", cssClass: "ch-limit-60")));
			grid.CloseComponent();

			AddColumn(grid, 3, "material-symbols-outlined/groups", "Gruppen", BuildGroupList);
			AddColumn(grid, 4, "material-symbols-outlined/person", "Benutzer", BuildIndividualList);
		}));
		builder.CloseComponent();
		builder.CloseElement();
	}

	/// <summary>
	/// The administrator group (IdUser 0) is rendered disabled, so it cannot be toggled. Each row's
	/// chip shows the member count and turns green when the group holds the right.
	/// </summary>
	private void BuildGroupList(RenderTreeBuilder builder)
	{
		if (_userGroups == null)
		{
			AddSkeletons(builder, 0);
			return;
		}

		builder.OpenComponent<SelectionList>(1);
		builder.AddAttribute(2, "ChildContent", (RenderFragment)(list =>
		{
			foreach (var group in _userGroups)
			{
				list.OpenComponent<SelectionListItem>(0);
				list.AddComponentParameter(1, "Disabled", group.User.IdUser == 0);
				list.AddComponentParameter(2, "Selected", group.IsSelected);
				// The lambda captures the foreach variable, which is a fresh variable on each
				// iteration, so every callback toggles its own group.
				list.AddComponentParameter(3, "SelectedChanged", EventCallback.Factory.Create<bool>(this, selected => GroupSelectedChanged(group, selected)));
				list.AddAttribute(4, "ChildContent", (RenderFragment)(item =>
				{
					item.OpenComponent<MudStack>(0);
					item.AddComponentParameter(1, "Row", true);
					item.AddComponentParameter(2, "Spacing", 1);
					item.AddComponentParameter(3, "AlignItems", AlignItems.Center);
					item.AddAttribute(4, "ChildContent", (RenderFragment)(row =>
					{
						row.OpenComponent<MudChip<string>>(0);
						row.AddComponentParameter(1, "Label", false);
						row.AddComponentParameter(2, "Style", "min-width: 50px;");
						row.AddComponentParameter(3, "Variant", Variant.Filled);
						row.AddComponentParameter(4, "Color", group.IsSelected ? Color.Success : Color.Default);
						row.AddComponentParameter(5, "Size", Size.Small);
						row.AddComponentParameter(6, "Icon", "material-symbols-outlined/person");
						row.AddComponentParameter(7, "Class", "ml-n1");
						row.AddAttribute(8, "ChildContent", (RenderFragment)(chip => chip.AddContent(0, group.Members.Count)));
						row.CloseComponent();

						AddText(row, 9, Typo.body1, group.User.DisplayName);
					}));
					item.CloseComponent();
				}));
				list.CloseComponent();
			}
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// A user is disabled when any linked group is the administrator group, meaning the user
	/// appears in the admin list. Below the name, each group the user belongs to is shown as a chip
	/// that is green when that group holds the right.
	/// </summary>
	private void BuildIndividualList(RenderTreeBuilder builder)
	{
		if (_individuals == null)
		{
			AddSkeletons(builder, 0);
			return;
		}

		builder.OpenComponent<SelectionList>(1);
		builder.AddAttribute(2, "ChildContent", (RenderFragment)(list =>
		{
			foreach (var individual in _individuals)
			{
				list.OpenComponent<SelectionListItem>(0);
				// Example: a user whose UserGroups contains the group with IdUser 0 gets Disabled
				// true, because admins already hold every right through that group.
				list.AddComponentParameter(1, "Disabled", individual.UserGroups.Any(g => g.User.IdUser == 0));
				list.AddComponentParameter(2, "Indeterminate", individual.IsIndeterminate);
				list.AddComponentParameter(3, "AlignItems", AlignItems.Start);
				list.AddComponentParameter(4, "Selected", individual.IsSelected);
				list.AddComponentParameter(5, "SelectedChanged", EventCallback.Factory.Create<bool>(this, selected => IndividualSelectedChanged(individual, selected)));
				list.AddAttribute(6, "ChildContent", (RenderFragment)(item =>
				{
					item.OpenComponent<MudStack>(0);
					item.AddComponentParameter(1, "Spacing", 0);
					item.AddAttribute(2, "ChildContent", (RenderFragment)(column =>
					{
						AddText(column, 0, Typo.body1, individual.User.DisplayName);

						column.OpenComponent<MudStack>(1);
						column.AddComponentParameter(2, "Row", true);
						column.AddComponentParameter(3, "Spacing", 0);
						column.AddComponentParameter(4, "Wrap", Wrap.Wrap);
						column.AddAttribute(5, "ChildContent", (RenderFragment)(chips =>
						{
							foreach (var group in individual.UserGroups)
							{
								chips.OpenComponent<MudChip<string>>(0);
								chips.AddComponentParameter(1, "Variant", Variant.Filled);
								chips.AddComponentParameter(2, "Color", group.IsSelected ? Color.Success : Color.Default);
								chips.AddComponentParameter(3, "Size", Size.Small);
								chips.AddComponentParameter(4, "Icon", "material-symbols-outlined/group");
								chips.AddAttribute(5, "ChildContent", (RenderFragment)(chip => chip.AddContent(0, group.User.DisplayName)));
								chips.CloseComponent();
							}
						}));
						column.CloseComponent();
					}));
					item.CloseComponent();
				}));
				list.CloseComponent();
			}
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// Renders only a legend for the three checkbox states: unchecked, indeterminate (right through
	/// a group) and checked (individual right). It contains no buttons.
	/// </summary>
	private void BuildDialogActions(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudGrid>(0);
		builder.AddComponentParameter(1, "Class", "px-8 pb-4 pt-2");
		builder.AddAttribute(2, "ChildContent", (RenderFragment)(grid =>
		{
			grid.OpenComponent<MudItem>(0);
			grid.AddComponentParameter(1, "xs", 12);
			grid.AddComponentParameter(2, "Class", "pt-0");
			grid.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<MudPaper>(0);
				item.AddComponentParameter(1, "Class", "pa-4");
				item.AddAttribute(2, "ChildContent", (RenderFragment)(paper =>
				{
					paper.OpenComponent<MudStack>(0);
					paper.AddComponentParameter(1, "Row", true);
					paper.AddComponentParameter(2, "Spacing", 8);
					paper.AddComponentParameter(3, "AlignItems", AlignItems.Center);
					paper.AddComponentParameter(4, "Justify", Justify.FlexStart);
					paper.AddAttribute(5, "ChildContent", (RenderFragment)(legend =>
					{
						AddLegendEntry(legend, 0, "material-symbols-outlined/check_box_outline_blank", Color.Default, "Keine Berechtigung");
						AddLegendEntry(legend, 1, "material-symbols-outlined/indeterminate_check_box", Color.Success, "Berechtigung durch eine Gruppe");
						AddLegendEntry(legend, 2, "material-symbols-outlined/select_check_box", Color.Success, "Individuelle Berechtigung");
					}));
					paper.CloseComponent();
				}));
				item.CloseComponent();
			}));
			grid.CloseComponent();
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// OpenRegion gives the helper its own sequence space, so its internal numbers starting at 0
	/// cannot clash with the caller's. With xs set to 6 the column fills half of the 12-unit grid,
	/// and content becomes the paper's child.
	/// </summary>
	private static void AddColumn(RenderTreeBuilder builder, int sequence, string icon, string title, RenderFragment content)
	{
		builder.OpenRegion(sequence);
		builder.OpenComponent<MudItem>(0);
		builder.AddComponentParameter(1, "xs", 6);
		builder.AddComponentParameter(2, "Class", "mud-height-full");
		builder.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
		{
			item.OpenComponent<MudStack>(0);
			item.AddComponentParameter(1, "Spacing", 4);
			item.AddComponentParameter(2, "Class", "mud-height-full");
			item.AddAttribute(3, "ChildContent", (RenderFragment)(stack =>
			{
				stack.OpenComponent<MudStack>(0);
				stack.AddComponentParameter(1, "Row", true);
				stack.AddAttribute(2, "ChildContent", (RenderFragment)(header =>
				{
					header.OpenComponent<MudIcon>(0);
					header.AddComponentParameter(1, "Icon", icon);
					header.CloseComponent();

					AddText(header, 2, Typo.h6, title);
				}));
				stack.CloseComponent();

				stack.OpenComponent<MudPaper>(3);
				stack.AddComponentParameter(4, "Class", "pa-4 mud-height-full");
				stack.AddAttribute(5, "ChildContent", content);
				stack.CloseComponent();
			}));
			item.CloseComponent();
		}));
		builder.CloseComponent();
		builder.CloseRegion();
	}

	/// <summary>
	/// Stands in for a list while data is loading: ten 40px rectangles inside its own region.
	/// </summary>
	private static void AddSkeletons(RenderTreeBuilder builder, int sequence)
	{
		builder.OpenRegion(sequence);
		builder.OpenComponent<MudStack>(0);
		builder.AddComponentParameter(1, "Spacing", 4);
		builder.AddAttribute(2, "ChildContent", (RenderFragment)(skeletons =>
		{
			for (int i = 0; i < 10; i++)
			{
				skeletons.OpenComponent<MudSkeleton>(0);
				skeletons.AddComponentParameter(1, "SkeletonType", SkeletonType.Rectangle);
				skeletons.AddComponentParameter(2, "Height", "40px");
				skeletons.CloseComponent();
			}
		}));
		builder.CloseComponent();
		builder.CloseRegion();
	}

	private static void AddLegendEntry(RenderTreeBuilder builder, int sequence, string icon, Color color, string text)
	{
		builder.OpenRegion(sequence);
		builder.OpenComponent<MudStack>(0);
		builder.AddComponentParameter(1, "Row", true);
		builder.AddComponentParameter(2, "Spacing", 2);
		builder.AddComponentParameter(3, "AlignItems", AlignItems.Center);
		builder.AddAttribute(4, "ChildContent", (RenderFragment)(entry =>
		{
			entry.OpenComponent<MudIcon>(0);
			entry.AddComponentParameter(1, "Icon", icon);
			entry.AddComponentParameter(2, "Size", Size.Small);
			entry.AddComponentParameter(3, "Color", color);
			entry.CloseComponent();

			AddText(entry, 4, Typo.body1, text);
		}));
		builder.CloseComponent();
		builder.CloseRegion();
	}

	/// <summary>
	/// Color and Class are only passed when supplied, so MudText otherwise keeps its own defaults.
	/// A null text renders nothing.
	/// </summary>
	private static void AddText(RenderTreeBuilder builder, int sequence, Typo typo, string? text, Color? color = null, string? cssClass = null)
	{
		builder.OpenRegion(sequence);
		builder.OpenComponent<MudText>(0);
		builder.AddComponentParameter(1, "Typo", typo);
		if (color.HasValue)
			builder.AddComponentParameter(2, "Color", color.Value);
		if (cssClass != null)
			builder.AddComponentParameter(3, "Class", cssClass);
		builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
		builder.CloseComponent();
		builder.CloseRegion();
	}

	/// <summary>
	/// The order matters. The admin group is added first so it heads the group list, and groups
	/// load before individuals because GetIndividualsAsync links users to the entries of
	/// _userGroups. Existing grants are applied last, once both lists exist. Any exception is
	/// logged and leaves whatever had loaded so far.
	/// </summary>
	protected override async Task OnInitializedAsync()
	{
		try
		{
			// On an empty type or an unknown right the method logs and returns with every field
			// unset, so both columns keep showing skeletons.
			if (string.IsNullOrEmpty(UserRightType))
			{
				await MsLogging.ErrorAsync("UserRightType is empty");
				return;
			}

			_msUserRightDto = await UserRightService.GetUserRightAsync(UserRightType);

			if (_msUserRightDto == null)
			{
				await MsLogging.ErrorAsync("UserRight not found");
				return;
			}

			await AddAdministratorGroupAsync();
			await GetUserGroupsAsync();
			await GetIndividualsAsync();
			await GetGroupsWithUserRightAsync();
			await GetIndividualsWithUserRightAsync();
			// Re-renders the dialog itself so the title caption and the loaded lists appear.
			MudDialog.StateHasChanged();

		}
		catch (Exception exception)
		{
			await MsLogging.ErrorAsync("Error while loading user rights", exception);
		}
	}

	/// <summary>
	/// Each group the service reports is matched by IdUser and marked selected; other groups keep
	/// their state, so the admin group stays selected. First throws when no loaded group has that
	/// id, and the exception reaches the catch in OnInitializedAsync.
	/// </summary>
	private async Task GetGroupsWithUserRightAsync()
	{
		if (_msUserRightDto == null)
			return;

		if (_userGroups == null)
			return;

		var groupsWithUserRight = await UserRightService.GetGroupsWithUserRightAsync(_msUserRightDto.Type);

		if (groupsWithUserRight == null)
			return;

		foreach (UserDto groupWithUserRight in groupsWithUserRight)
		{
			_userGroups.First(g => g.User.IdUser == groupWithUserRight.IdUser).IsSelected = true;
		}
		StateHasChanged();
	}

	/// <summary>
	/// Marks every individual the service reports as directly holding the right, matching by
	/// IdUser. Users not returned keep IsSelected false but may still show as indeterminate through
	/// a group.
	/// </summary>
	private async Task GetIndividualsWithUserRightAsync()
	{
		if (_msUserRightDto == null)
			return;

		if (_userGroups == null)
			return;

		var individualsWithUserRight = await UserRightService.GetIndividualsWithUserRightAsync(_msUserRightDto.Type);

		if (individualsWithUserRight == null)
			return;

		foreach (var individualWithUserRight in individualsWithUserRight)
		{
			if (_individuals != null)
				_individuals.First(g => g.User.IdUser == individualWithUserRight.IdUser).IsSelected = true;
		}

		StateHasChanged();
	}

	/// <summary>
	/// Fetches the members of each group one call at a time, using an empty list when the service
	/// returns null. When the group list itself is null, only the administrator group remains.
	/// </summary>
	private async Task GetUserGroupsAsync()
	{
		var groups = await UserService.GetAllUserGroupsAsync();

		if (groups == null)
			return;

		if (_userGroups == null)
			_userGroups = new();

		foreach (var group in groups)
		{
			_userGroups.Add(new UserGroup()
			{
				User = group,
				IsSelected = false,
				Members = await UserService.GetUsersInGroupAsync(group.IdUser) ?? [],
			});
		}
	}



	/// <summary>
	/// Builds a group that no service returns: IdUser 0, always selected, with the members taken
	/// from GetAllAdminsAsync. Its id 0 is what the render code and the link logic use to disable
	/// it.
	/// </summary>
	private async Task AddAdministratorGroupAsync()
	{
		if (_userGroups == null)
			_userGroups = new();


		UserGroup administratorGroup = new()
		{
			User = new UserDto()
			{
				IdUser = 0,
				DisplayName = "Administratoren",
				Userlevel = "3",
				UserRightmask = -1
			},
			IsSelected = true,
			Members = await UserService.GetAllAdminsAsync() ?? [],
		};


		_userGroups.Add(administratorGroup);
	}

	/// <summary>
	/// Each individual gets every loaded group whose Members contain its id, the admin group
	/// included. Example: user 7 listed in group 12 and among the admins gets both groups, so the
	/// row is disabled and shows two chips.
	/// </summary>
	private async Task GetIndividualsAsync()
	{
		var individuals = await UserService.GetAllIndividualUsersAsync();

		if (individuals == null)
			return;

		// Without a group list the individuals are built with no group links, so none of them can
		// be indeterminate or disabled.
		if (_userGroups == null)
		{
			_individuals = individuals.Select(individual => new Individual
			{
				User = individual,
				IsSelected = false,
			}).ToList();
			return;
		}


		_individuals = individuals.Select(individual => new Individual
		{
			User = individual,
			IsSelected = false,
			UserGroups = _userGroups.Where(x => x.Members.Any(y => y.IdUser == individual.IdUser)).ToList()
		}).ToList();
	}

	/// <summary>
	/// The service call runs before the flag changes, so if it throws the flag keeps its old value
	/// and the error is only logged. Users' IsIndeterminate reads this group's IsSelected live, so
	/// the user column reflects the change on the re-render.
	/// </summary>
	private async Task GroupSelectedChanged(UserGroup group, bool selected)
	{
		if (_msUserRightDto == null)
			return;

		try
		{
			if (selected)
			{
				await UserRightService.AddUserRight2UserAsync(_msUserRightDto.Type, group.User.IdUser);
				group.IsSelected = true;
			}
			else
			{
				await UserRightService.RemoveUserRight2UserAsync(_msUserRightDto.Type, group.User.IdUser);
				group.IsSelected = false;
			}
			StateHasChanged();
		}
		catch (Exception exception)
		{
			await MsLogging.ErrorAsync("Error while changing group selection", exception);
		}
	}

	/// <summary>
	/// Same pattern as GroupSelectedChanged, but for a direct grant: once IsSelected is true the
	/// user is no longer shown as indeterminate.
	/// </summary>
	private async Task IndividualSelectedChanged(Individual individual, bool selected)
	{
		if (_msUserRightDto == null)
			return;

		try
		{
			if (selected)
			{
				await UserRightService.AddUserRight2UserAsync(_msUserRightDto.Type, individual.User.IdUser);
				individual.IsSelected = true;
			}
			else
			{
				await UserRightService.RemoveUserRight2UserAsync(_msUserRightDto.Type, individual.User.IdUser);
				individual.IsSelected = false;
			}
			StateHasChanged();
		}
		catch (Exception exception)
		{
			await MsLogging.ErrorAsync("Error while changing individual selection", exception);
		}
	}

	/// <summary>
	/// The toggle handlers have already saved every change, so closing only returns Ok(true) to the
	/// caller.
	/// </summary>
	private void Submit()
	{
		MudDialog.Close(DialogResult.Ok(true));
	}

	/// <summary>
	/// A group account wrapped with its selection flag and its member list. The same instances are
	/// shared with each Individual.UserGroups, so a change to a group is visible from both columns.
	/// </summary>
	private class UserGroup
	{
		public UserDto User { get; set; } = null!;
		public bool IsSelected { get; set; }
		public List<UserDto> Members { get; set; } = [];
	}

	private class Individual
	{
		public UserDto User { get; set; } = null!;
		public bool IsSelected { get; set; }
		/// <summary>
		/// Is true only when the user has no direct grant but at least one linked group holds the
		/// right. Example: a user not selected whose group A is selected gives true, and once the
		/// user is selected it gives false.
		/// </summary>
		public bool IsIndeterminate
		{
			get
			{
				if (IsSelected)
					return false;

				return UserGroups.Any(x => x.IsSelected);
			}
		}

		/// <summary>
		/// Holds references to the entries of _userGroups, not copies, so the chip colours follow
		/// group toggles without a rebuild.
		/// </summary>
		public List<UserGroup> UserGroups { get; set; } = [];
	}
}
