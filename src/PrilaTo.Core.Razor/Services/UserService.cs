/*
 * Fetches user lists from three API routes through ApiService; each fetch turns an exception into
 * a logged error and a null result, so callers must tell null, meaning failure, from an empty
 * list. GetAllAdminsAsync reuses the individual-user fetch and filters it locally.
 */
using PrilaTo.Core.Dto.Models;

namespace PrilaTo.Core.Razor.Services
{
    /// <summary>
    /// Reads the users and user groups of the API; admins are the users whose UserRightmask is -1.
    /// </summary>
    public class UserService
    {
        private readonly MsLoggingService<UserService> _msLogging;

        private readonly ApiService _apiService;

        public UserService(MsLoggingService<UserService> msLogging, ApiService apiService)
        {
            _msLogging = msLogging;
            _apiService = apiService;
        }

        public async Task<List<UserDto>?> GetAllUserGroupsAsync()
        {
            try
            {
                // Groups come back as UserDto too, the same shape as individual users.
                return await _apiService.GetAsync<List<UserDto>>("api.ms/core/users/groups");
            }
            catch (Exception ex)
            {
                await _msLogging.ErrorAsync("Error getting user groups", ex, nameof(GetAllUserGroupsAsync));
                return null;
            }
        }

        public async Task<List<UserDto>?> GetUsersInGroupAsync(int idGroup)
        {
            try
            {
                return await _apiService.GetAsync<List<UserDto>>($"api.ms/core/users/groups/{idGroup}/users");
            }
            catch (Exception ex)
            {
                await _msLogging.ErrorAsync($"Error getting users of group {idGroup}", ex, nameof(GetUsersInGroupAsync));
                return null;
            }
        }

        /// <summary>
        /// Errors here are logged under GetAllIndividualUsersAsync's name, since this method has no
        /// catch of its own.
        /// </summary>
        public async Task<List<UserDto>?> GetAllAdminsAsync()
        {
            var users = await GetAllIndividualUsersAsync();
            // A failed fetch stays null through ?. rather than becoming an empty list; users with
            // masks -1, 0 and -1 give two admins.
            return users?.Where(u => u.UserRightmask == -1).ToList();
        }

        public async Task<List<UserDto>?> GetAllIndividualUsersAsync()
        {
            try
            {
                return await _apiService.GetAsync<List<UserDto>>("api.ms/core/users");
            }
            catch (Exception ex)
            {
                await _msLogging.ErrorAsync("Error getting users", ex, nameof(GetAllIndividualUsersAsync));
                return null;
            }
        }
    }
}
