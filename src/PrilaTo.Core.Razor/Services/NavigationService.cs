/*
 * Keeps a browser-style back/forward history in a list with a cursor, where -1 means empty.
 * NavigateTo drops any forward entries and appends; GoBack and GoForward only move the cursor.
 * Each move raises OnNavigationChanged with the target uri; ResetHistory does not.
 */
using System;
using System.Collections.Generic;


namespace PrilaTo.Core.Razor.Services
{
    public class NavigationService
    {
        private readonly List<string> _navigationHistory = new List<string>();
        private int _currentIndex = -1;

        public event Action<string> OnNavigationChanged;

        public void NavigateTo(string uri)
        {
            if (_currentIndex < _navigationHistory.Count - 1)
            {
                // Example: history [A,B,C] at index 0; navigating to D removes 3-0-1=2 entries
                // from index 1, giving [A,D] at index 1.
                _navigationHistory.RemoveRange(_currentIndex + 1, _navigationHistory.Count - _currentIndex - 1);
            }

            _navigationHistory.Add(uri);
            _currentIndex++;

            OnNavigationChanged?.Invoke(uri);
        }

        public void GoBack()
        {
            // Index 0 is the first entry, so back stops there.
            if (_currentIndex > 0)
            {
                _currentIndex--;
                OnNavigationChanged?.Invoke(_navigationHistory[_currentIndex]);
            }
        }

        public void GoForward()
        {
            if (_currentIndex < _navigationHistory.Count - 1)
            {
                _currentIndex++;
                OnNavigationChanged?.Invoke(_navigationHistory[_currentIndex]);
            }
        }

        public void ResetHistory()
        {
            _navigationHistory.Clear();
            _currentIndex = -1;
        }

        public IReadOnlyList<string> GetNavigationHistory()
        {
            return _navigationHistory.AsReadOnly();
        }
    }
}
