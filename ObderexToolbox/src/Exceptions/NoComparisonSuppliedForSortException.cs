/*
 * Thrown by FieldSorter when sorting is asked for before any sort field has been added.
 */
using System;

namespace Obderex.Toolbox.Exceptions
{
	public class NoComparisonSuppliedForSortException : Exception
	{
		public NoComparisonSuppliedForSortException ()
		{
			
		}
	}
}
