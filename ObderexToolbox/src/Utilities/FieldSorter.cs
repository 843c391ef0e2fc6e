/*
 * Groups objects by the values of named properties. Each entry's key joins its property values in
 * the order the fields were added, and entries with equal keys share one NameValuePair whose Value
 * is a List of T. Groups persist across SortIntoGroups calls, so sorting again appends to the
 * existing groups. Sorting with no fields throws NoComparisonSuppliedForSortException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Obderex.Toolbox.Exceptions;
using Obderex.Toolbox.Extensions;

namespace Obderex.Toolbox.Utilities
{
    public class FieldSorter<T>
    {
        private readonly List<string> _sortingFields = new List<string>();
        private readonly List<NameValuePair> _sortedGroups = new List<NameValuePair>();
        private const string DEFAULT_VALUE = "DefaultValue";
        private const string FIELD_DOES_NOT_EXIST = "FieldDoesNotExist";


        public void SortIntoGroups(T[] collection)
        {
            ValidateComparisionRulesAreSet();

            CreateGroupsBasedOnComparisonRules(collection);
        }

        private void ValidateComparisionRulesAreSet()
        {
            if (!_sortingFields.Any())
                throw new NoComparisonSuppliedForSortException();
        }

        private void CreateGroupsBasedOnComparisonRules(IEnumerable<T> collection)
        {
            foreach (var entry in collection) AddEntryToCorrectSortedGroup(entry);
        }


        private void AddEntryToCorrectSortedGroup(T entry)
        {
            // Values are joined without a separator: Size "L" and Color "Red" give the key "LRed",
            // and values "ab" + "c" land in the same group as "a" + "bc".
            var groupName = _sortingFields.Aggregate(string.Empty,
                                                     (current, fieldName) =>
                                                     current + GetFieldValueForEntry(entry, fieldName));

            TryCreateSortedGroupFromFieldValues(groupName);
            AddEntryToCorrectGroup(groupName, entry);
        }

        private string GetFieldValueForEntry(T entry, string fieldName)
        {
            // The lookup uses each entry's runtime type and takes the first property whose name
            // matches case-sensitively; a null entry throws at GetType.
            var propertyInfo = entry.GetType().GetProperties().FirstOrDefault(f => f.Name == fieldName);
            // The marker is only one part of the key, so the key equals the marker only with a
            // single sort field; with fields Missing and Color the key becomes
            // "FieldDoesNotExistRed" and still forms a group.
            if (!DoesEntryContainSortingField(propertyInfo)) return FIELD_DOES_NOT_EXIST;

            var containedItem = propertyInfo.GetValue(entry);
            // A null value and a value whose text fails HasValidData both map to DefaultValue, so
            // such entries share a group.
            return containedItem.IsNotNull() && containedItem.ToString().HasValidData()
                       ? containedItem.ToString()
                       : DEFAULT_VALUE;
        }

        private bool DoesEntryContainSortingField(PropertyInfo propertyInfo)
        {
            return propertyInfo.IsNotNull();
        }

        private void TryCreateSortedGroupFromFieldValues(string groupName)
        {
            // An entry whose key is exactly the marker gets no group, and AddEntryToCorrectGroup
            // then drops it.
            if(IsValidGroupName(groupName) && !DoesGroupAlreadyExistWithSameName(groupName))
                _sortedGroups.Add(new NameValuePair(groupName, new List<T>()));
        }

        private bool DoesGroupAlreadyExistWithSameName(object name)
        {
            return _sortedGroups.Any(x => x.Name.ToString() == name.ToString());
        }

        private void AddEntryToCorrectGroup(string groupName, T entry)
        {
			if (!IsValidGroupName(groupName) ) {
				return;
			}

			// Name holds a string, so Equals compares text here, and First finds the group created
			// just before.
			var group = _sortedGroups.First(g => g.Name.Equals(groupName)).Value as List<T>;
            group.Add(entry);
        }

		private bool IsValidGroupName (string groupName)
		{
			return groupName != FIELD_DOES_NOT_EXIST;
		}

        public void AcceptSortField(string name)
        {
            // Duplicates are kept, so a repeated field adds its value to the key again.
            _sortingFields.Add(name);
        }

        public int GetNumSortingFields()
        {
            return _sortingFields.Count;
        }

        public NameValuePair[] GetSortedGroups()
        {
            // The array is a copy, but the pairs and their Lists are shared with this sorter.
            return _sortedGroups.ToArray();
        }
    }
}
