using PrilaTo.Core.Dto.Models;
using PrilaTo.Core.Razor.Extensions;
using PrilaTo.UserRight.Dto;
using PrilaTo.UserRight.Dto.Requests;

namespace PrilaTo.Core.Razor.Services
{
    public class MsUserRightService
    {
        private readonly MsLoggingService<MsUserRightService> _msLogging;

        private readonly ApiService _apiService;

        public MsUserRightService(MsLoggingService<MsUserRightService> msLogging, ApiService apiService)
        {
            _msLogging = msLogging;
            _apiService = apiService;
        }

        /// <summary>
        /// Retrieves all user rights, optionally filtered by type.
        /// </summary>
        /// <param name="type">Optional parameter to filter user rights by type.</param>
        /// <returns>A list of user rights DTOs.</returns>
        public async Task<List<MsUserRightDto>?> GetAllUserRightsAsync(string type = null)
        {
            try
            {
                // Omitting the type, or passing an empty one, requests every user right.
                string typeQuery = string.IsNullOrEmpty(type) ? string.Empty : "?type=" + type;
                var requestUri = "api.ms/userrights" + typeQuery;
                return await _apiService.GetAsync<List<MsUserRightDto>>(requestUri);
            }
            catch (Exception ex)
            {
                await _msLogging.ErrorAsync("Error getting all user rights", ex, nameof(GetAllUserRightsAsync));
                return null;
            }
        }

        /// <summary>
        /// Retrieves a specific user right by its type.
        /// </summary>
        /// <param name="type">The type of the user right to retrieve.</param>
        /// <returns>The user right DTO if found, otherwise null.</returns>
        public async Task<MsUserRightDto> GetUserRightAsync(string type)
        {
            try
            {
                var requestUri = "api.ms/userrights" + $"/{type}";
                return await _apiService.GetAsync<MsUserRightDto>(requestUri);
            }
            catch (Exception ex)
            {
                await _msLogging.ErrorAsync($"Error getting user right for type: {type}", ex,
                    nameof(GetUserRightAsync));
                return null;
            }
        }

        /// <summary>
        /// Retrieves all users associated with a specific user right type.
        /// </summary>
        /// <param name="type">The type of the user right.</param>
        /// <returns>A list of user DTOs if successful, otherwise null.</returns>
        public async Task<List<UserDto>> GetUsersWithUserRightAsync(string type)
        {
            // On failure this returns null rather than an empty list, so callers must null-check.
            try
            {
                var requestUri = "api.ms/userrights" + $"/{type}/users";
                return await _apiService.GetAsync<List<UserDto>>(requestUri);
            }
            catch (Exception ex)
            {
                await _msLogging.ErrorAsync($"Error getting users with user right for type: {type}", ex,
                    nameof(GetUsersWithUserRightAsync));
                return null;
            }
        }

        /// <summary>
        /// Retrieves all individual users associated with a specific user right type.
        /// </summary>
        /// <param name="type">The type of the user right.</param>
        /// <returns>A list of user DTOs if successful, otherwise null.</returns>
        public async Task<List<UserDto>> GetIndividualsWithUserRightAsync(string type)
        {
            try
            {
                var requestUri = "api.ms/userrights" + $"/{type}/individuals";
                return await _apiService.GetAsync<List<UserDto>>(requestUri);
            }
            catch (Exception ex)
            {
                await _msLogging.ErrorAsync($"Error getting individuals with user right for type: {type}", ex,
                    nameof(GetIndividualsWithUserRightAsync));
                return null;
            }
        }

        /// <summary>
        /// Retrieves all groups associated with a specific user right type.
        /// </summary>
        /// <param name="type">The type of the user right.</param>
        /// <returns>A list of user DTOs if successful, otherwise null.</returns>
        public async Task<List<UserDto>> GetGroupsWithUserRightAsync(string type)
        {
            try
            {
                var requestUri = "api.ms/userrights" + $"/{type}/groups";
                return await _apiService.GetAsync<List<UserDto>>(requestUri);
            }
            catch (Exception ex)
            {
                await _msLogging.ErrorAsync($"Error getting groups with user right for type: {type}", ex,
                    nameof(GetGroupsWithUserRightAsync));
                return null;
            }
        }

        /// <summary>
        /// Checks if a specific user has a user right of the specified type.
        /// </summary>
        /// <param name="idUser">The ID of the user.</param>
        /// <param name="type">The type of the user right.</param>
        /// <param name="idStock">Optional parameter for stock ID.</param>
        /// <returns>True if the user has the user right, otherwise false if it is missing.</returns>
        public async Task<bool?> HasUserRightAsync(int idUser, string type, int? idStock = null)
        {
            try
            {
                var requestUri = "api.ms/userrights" + $"/{type}/users/{idUser}";
                // A failed request returns null rather than false, so callers can tell an error
                // from a missing right.
                return await _apiService.GetAsync<bool>(requestUri);
            }
            catch (Exception ex)
            {
                await _msLogging.ErrorAsync($"Error checking if user: {idUser} has user right for type: {type}", ex,
                    nameof(HasUserRightAsync));
                return null;
            }
        }

        /// <summary>
        /// Adds a new user right.
        /// </summary>
        /// <param name="userRight">The user right DTO to add.</param>
        /// <returns>True if the addition is successful, otherwise false.</returns>
        public async Task<bool> AddUserRightAsync(MsUserRightDto userRight)
        {
            try
            {
                var requestUri = "api.ms/userrights";
                // Only exceptions count as failure here. The response status is not checked.
                await _apiService.PostAsync(requestUri, userRight);
                return true;
            }
            catch (Exception ex)
            {
                await _msLogging.ErrorAsync($"Error adding user right of type: {userRight.Type}", ex,
                    nameof(AddUserRightAsync));
                return false;
            }
        }

        /// <summary>
        /// Adds a user right of a specified type to a user.
        /// </summary>
        /// <param name="type">The type of the user right.</param>
        /// <param name="idUser">The ID of the user.</param>
        /// <param name="idStock">Optional parameter for stock ID.</param>
        /// <returns>True if the addition is successful, otherwise false.</returns>
        public async Task<bool> AddUserRight2UserAsync(string type, int idUser, int? idStock = null)
        {
            try
            {
                var requestUri = "api.ms/userright2user";
                var request = new AddUserRight2UserRequest
                {
                    Type = type, IdUser = idUser
                };
                // idStock is accepted but not put into the request.
                await _apiService.PostAsync(requestUri, request);
                return true;
            }
            catch (Exception ex)
            {
                await _msLogging.ErrorAsync($"Error adding user right of type: {type} to user: {idUser}", ex,
                    nameof(AddUserRight2UserAsync));
                return false;
            }
        }

        /// <summary>
        /// Removes a user right of a specified type from a user.
        /// </summary>
        /// <param name="type">The type of the user right.</param>
        /// <param name="idUser">The ID of the user.</param>
        /// <returns>True if the removal is successful, otherwise false.</returns>
        public async Task<bool> RemoveUserRight2UserAsync(string type, int idUser)
        {
            try
            {
                var requestUri = "api.ms/userright2user";
                var request = new RemoveUserRight2UserRequest
                {
                    Type = type, IdUser = idUser
                };
                // The delete sends a request body, and only exceptions are treated as failure.
                await _apiService.DeleteAsync(requestUri, request);
                return true;
            }
            catch (Exception ex)
            {
                await _msLogging.ErrorAsync($"Error removing user right of type: {type} from user: {idUser}", ex,
                    nameof(RemoveUserRight2UserAsync));
                return false;
            }
        }
    }
}
