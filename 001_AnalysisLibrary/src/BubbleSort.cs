using System.Collections.Generic;

namespace AnalysisLibrary
{
	/// <summary>
	/// Base Class to sort Soil Layers, in elevation descending order, used to sort the soil layers for data copy
	/// </summary>
	public class BubbleSort
	{
		/// <summary>
		/// function to sort a list of DSNLayerData either ascending or descending
		/// </summary>
		/// <param name="sortList">array of DSNLayerData being sorted</param>
		/// <param name="order">false = descending, true = ascending order</param>
		/// <returns>List DSNLayData in descending or ascending</returns>
		public static List<DSNLayerData> MySort(List<DSNLayerData> sortList, bool order)
		{
			// The sort works on a new list, so the caller's list order is unchanged; the layer
			// objects themselves are shared.
			List<DSNLayerData> newList = new List<DSNLayerData>();

			foreach (DSNLayerData item in sortList)
			{
				newList.Add(item);
			}

			// Descending moves the highest BottomPt to the front on each pass; equal values are
			// never swapped, so their order is kept.
			if (order == false)                                 // descending
			{
				for (int i = 0; i < newList.Count; i++)
				{
					for (int j = newList.Count - 1; j > i; j--)
					{
						if (newList[j].BottomPt > newList[j - 1].BottomPt)   // swap descending
						{
							DSNLayerData temp = newList[j - 1];
							newList[j - 1] = newList[j];
							newList[j] = temp;
						}
					}
				}
			}
			else
			{
				// Ascending pushes the largest BottomPt to the end on each pass; an empty or
				// one-item list passes through unchanged.
				for (int i = 0; i < newList.Count - 1; i++)        // Loop for ascending ordering
				{
					for (int j = 0; j < newList.Count - i - 1; j++) //Loop for comparing elements
					{
						if (newList[j].BottomPt > newList[j + 1].BottomPt)   // Swapping
						{
							DSNLayerData temp = newList[j];
							newList[j] = newList[j + 1];
							newList[j + 1] = temp;
						}
					}
				}

			}

			return newList;
		}
	}
}
