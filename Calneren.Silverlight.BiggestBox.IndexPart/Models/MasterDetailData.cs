/*
 * Keeps one process-wide, in-memory list of master-detail view model items. Load seeds it with
 * fixed sample rows, and some of those rows carry nested child lists. Every member shares the
 * single static list field, so Load or the DataItems setter must run before Delete, Insert,
 * GetNextPrimaryKey or Update, which use the list without a null check. Only CollectionCount
 * tolerates a null list. Sort replaces the list with a newly sorted copy and flips a per-column
 * direction flag, so repeated calls alternate between ascending and descending. New keys are
 * derived from the current maximum top-level key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calneren.Silverlight.BiggestBox.IndexPart.ViewModels;

namespace Calneren.Silverlight.BiggestBox.IndexPart.Models
{
    /// <summary>
    /// Master-detail data.
    /// </summary>
    public static class MasterDetailData
    {
        /// <summary>
        /// Direction for the next PropertyOne sort. The static constructor starts it at true, so
        /// the first PropertyOne sort is ascending.
        /// </summary>
        private static bool isAscendingSortForPropertyOne;
        /// <summary>
        /// Direction for the next PropertyOneDate sort. It keeps its default of false, so the first
        /// date sort is descending.
        /// </summary>
        private static bool isAscendingSortForPropertyOneDate;
        /// <summary>
        /// The shared store, which stays null until Load or the DataItems setter assigns it.
        /// </summary>
        private static IList<MasterDetailDatumViewModel> list;
        static MasterDetailData()
        {
            // Only the PropertyOne flag is set here, so the two columns start in opposite
            // directions.
            isAscendingSortForPropertyOne = true;
        }

        /// <summary>
        /// Gets the collection count.
        /// </summary>
        /// <value>The collection count.</value>
        public static int CollectionCount
        {
            get
            {
                // Returns 0 rather than throwing when nothing has been loaded yet.
                return list != null ? list.Count : 0;
            }
        }

        /// <summary>
        /// Loads this instance.
        /// </summary>
        public static void Load()
        {
            // Replaces any existing list, discarding earlier inserts, deletes and updates.
            list = GetSampleData();
        }

        /// <summary>
        /// Sorts the specified sort expression.
        /// </summary>
        /// <param name="sortExpression">The sort expression.</param>
        public static void Sort(string sortExpression)
        {
            // Matching is exact and case-sensitive. Any other expression leaves both the list and
            // the flags unchanged.
            if (sortExpression == "PropertyOne")
            {
                if (isAscendingSortForPropertyOne)
                {
                    // OrderBy is stable, so items with equal values keep their previous relative
                    // order. ToList builds a new list, so a reference taken earlier from DataItems
                    // keeps the old order.
                    list = list.OrderBy(i => i.PropertyOne).ToList();
                }
                else
                {
                    list = list.OrderByDescending(i => i.PropertyOne).ToList();
                }

                // Toggles after sorting. For example, the first call sorts ascending and sets the
                // flag to false, so the second call sorts descending and sets it back to true.
                isAscendingSortForPropertyOne = !isAscendingSortForPropertyOne;
            }

            if (sortExpression == "PropertyOneDate")
            {
                if (isAscendingSortForPropertyOneDate)
                {
                    // With the sample data, ascending date order is keys 2, 4, 9, 8, 3, 5, then 1
                    // and 7 (both stamped with the current time), then 6.
                    list = list.OrderBy(i => i.PropertyOneDate).ToList();
                }
                else
                {
                    list = list.OrderByDescending(i => i.PropertyOneDate).ToList();
                }

                isAscendingSortForPropertyOneDate = !isAscendingSortForPropertyOneDate;
            }
        }

        /// <summary>
        /// Deletes the specified primary key.
        /// </summary>
        /// <param name="primaryKey">The primary key.</param>
        public static void Delete(int primaryKey)
        {
            // Only top-level items are searched, so nested keys such as 31 are not found. First
            // throws InvalidOperationException when no item has the key.
            MasterDetailDatumViewModel item = list.First(i => i.PrimaryKey == primaryKey);

            // Removes by reference the exact instance that was found.
            list.Remove(item);
        }

        /// <summary>
        /// Gets the next primary key.
        /// </summary>
        public static int? GetNextPrimaryKey()
        {
            // Only top-level keys count. With the sample data the maximum is 9 and the nested keys
            // 31 to 93 are ignored, so this returns 10.
            int? result = list.Max(i => i.PrimaryKey);
            // Because result is nullable, a null maximum stays null after the addition.
            result += 1;
            return result;
        }

        /// <summary>
        /// Inserts the specified is property zero.
        /// </summary>
        /// <param name="isPropertyZero">if set to <c>true</c> [is property zero].</param>
        /// <param name="propertyOne">The property one.</param>
        /// <param name="propertyOneDate">The property one date.</param>
        public static void Insert(bool isPropertyZero, string propertyOne, DateTime propertyOneDate)
        {
            // Uses the same maximum-plus-one rule as GetNextPrimaryKey. After the highest item is
            // deleted, its key can be handed out again.
            int? currentPrimaryKey = list.Max(i => i.PrimaryKey);

            var item =
                new MasterDetailDatumViewModel { };
            // The item is added before its fields are set. The list holds this same reference, so
            // the assignments below still show through it.
            list.Add(item);

            // For example, with a maximum of 9 the new item gets 10.
            item.PrimaryKey = currentPrimaryKey += 1;
            item.IsPropertyZero = isPropertyZero;
            item.PropertyOne = propertyOne;
            item.PropertyOneDate = propertyOneDate;
        }

        /// <summary>
        /// Gets or sets the data items.
        /// </summary>
        public static IList<MasterDetailDatumViewModel> DataItems
        {
            get
            {
                // Returns the live list, so changes made through it change the store. A later Sort
                // swaps in a different list, though.
                return list;
            }
            set
            {
                // Replaces the store outright. Assigning null makes CollectionCount 0, but Delete,
                // Insert, Update and GetNextPrimaryKey would then dereference null.
                list = value;
            }
        }

        /// <summary>
        /// Updates the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        public static void Update(MasterDetailDatumViewModel item)
        {
            // A null argument is ignored silently.
            if (item == null) return;

            // Looks up the match by key among top-level items only.
            var localItem = list.FirstOrDefault(i => i.PrimaryKey == item.PrimaryKey);

            if (localItem == null)
            {
                // Works as an upsert: for an unknown key, the passed instance itself is added, not
                // a copy of it.
                list.Add(item);
            }
            else
            {
                // Copies three fields. The existing item's PrimaryKey and NestedDataItems stay as
                // they were.
                localItem.IsPropertyZero = item.IsPropertyZero;
                localItem.PropertyOne = item.PropertyOne;
                localItem.PropertyOneDate = item.PropertyOneDate;
            }
        }

        #region private static IList<MasterDetailDatumViewModel> GetSampleData()
        /// <summary>
        /// Gets the sample data.
        /// </summary>
        private static IList<MasterDetailDatumViewModel> GetSampleData()
        {
            // Assigns the static field directly, so the store is replaced even before Load assigns
            // the return value.
            list = new List<MasterDetailDatumViewModel>();

            // Each date is computed from DateTime.Now at load time. The values change from one
            // load to the next, but their relative order stays the same.
            list.Add
                (
                    new MasterDetailDatumViewModel
                    {
                        PrimaryKey = 1,
                        PropertyOne = "My Property",
                        PropertyOneDate = DateTime.Now
                    }
                );

            list.Add
                (
                    new MasterDetailDatumViewModel
                    {
                        PrimaryKey = 2,
                        PropertyOne = "My Other Property",
                        PropertyOneDate = DateTime.Now.AddDays(-13).AddMinutes(34)
                    }
                );

            // The nested children keyed 31 to 33 sit outside the top-level list, so Max, Delete
            // and Update never see them.
            list.Add
                (
                    new MasterDetailDatumViewModel
                    {
                        PrimaryKey = 3,
                        IsPropertyZero = true,
                        PropertyOne = "Yet Other Property",
                        PropertyOneDate = DateTime.Now.AddDays(-3).AddMinutes(12),
                        NestedDataItems = new List<MasterDetailDatumViewModel>
                        {
                            new MasterDetailDatumViewModel
                            {
                                PrimaryKey = 31, IsPropertyZero = true, PropertyOne = "Nested Three [1]", PropertyOneDate = DateTime.Now.AddDays(-4).AddMinutes(1)
                            },
                            new MasterDetailDatumViewModel
                            {
                                PrimaryKey = 32, IsPropertyZero = true, PropertyOne = "Nested Three [2]", PropertyOneDate = DateTime.Now.AddDays(-3).AddMinutes(2)
                            },
                            new MasterDetailDatumViewModel
                            {
                                PrimaryKey = 33, IsPropertyZero = true, PropertyOne = "Nested Three [3]", PropertyOneDate = DateTime.Now.AddDays(-4).AddMinutes(3)
                            }
                        }
                    }
                );

            list.Add
                (
                    new MasterDetailDatumViewModel
                    {
                        PrimaryKey = 4,
                        PropertyOne = "My Property of the fourth",
                        PropertyOneDate = DateTime.Now.AddDays(-9).AddMinutes(5)
                    }
                );

            list.Add
                (
                    new MasterDetailDatumViewModel
                    {
                        PrimaryKey = 5,
                        PropertyOne = "Property Five",
                        PropertyOneDate = DateTime.Now.AddDays(-3).AddMinutes(34)
                    }
                );

            list.Add
                (
                    new MasterDetailDatumViewModel
                    {
                        PrimaryKey = 6,
                        IsPropertyZero = true,
                        PropertyOne = "Property of Six",
                        PropertyOneDate = DateTime.Now.AddDays(3).AddMinutes(64)
                    }
                );

            list.Add
                (
                    new MasterDetailDatumViewModel
                    {
                        PrimaryKey = 7,
                        PropertyOne = "Seventh Property",
                        PropertyOneDate = DateTime.Now
                    }
                );

            list.Add
                (
                    new MasterDetailDatumViewModel
                    {
                        PrimaryKey = 8,
                        PropertyOne = "My Other Property, of Eight",
                        PropertyOneDate = DateTime.Now.AddDays(-7).AddMinutes(54),
                        NestedDataItems = new List<MasterDetailDatumViewModel>
                        {
                            new MasterDetailDatumViewModel
                            {
                                PrimaryKey = 81, IsPropertyZero = true, PropertyOne = "Nested Eight [1]", PropertyOneDate = DateTime.Now.AddDays(-4).AddMinutes(1)
                            },
                            new MasterDetailDatumViewModel
                            {
                                PrimaryKey = 82, IsPropertyZero = true, PropertyOne = "Nested Eight [2]", PropertyOneDate = DateTime.Now.AddDays(-3).AddMinutes(2)
                            }
                        }
                    }
                );

            list.Add
                (
                    new MasterDetailDatumViewModel
                    {
                        PrimaryKey = 9,
                        IsPropertyZero = true,
                        PropertyOne = "Ninth Property",
                        PropertyOneDate = DateTime.Now.AddDays(-8).AddMinutes(3),
                        NestedDataItems = new List<MasterDetailDatumViewModel>
                        {
                            new MasterDetailDatumViewModel
                            {
                                PrimaryKey = 91, IsPropertyZero = true, PropertyOne = "Nested Nine [1]", PropertyOneDate = DateTime.Now.AddDays(-4).AddMinutes(1)
                            },
                            new MasterDetailDatumViewModel
                            {
                                PrimaryKey = 92, IsPropertyZero = true, PropertyOne = "Nested Nine [2]", PropertyOneDate = DateTime.Now.AddDays(-3).AddMinutes(2)
                            },
                            new MasterDetailDatumViewModel
                            {
                                PrimaryKey = 93, IsPropertyZero = true, PropertyOne = "Nested Nine [3]", PropertyOneDate = DateTime.Now.AddDays(-4).AddMinutes(3)
                            }
                        }
                    }
                );

            // Returns nine top-level items keyed 1 to 9, so CollectionCount becomes 9 after Load.
            return list;
        }

        #endregion
    }
}
