/*
 * Turns a HeaderedItemsControl into a plain data object for binding. If the control's DataContext
 * is a container item, that item is returned as it is. Otherwise the header text and a snapshot of
 * the children are wrapped in a private Container. A visible child control contributes its
 * DataContext, or a new SystemItem named after its header. Any other child is copied over
 * unchanged, and values that are not HeaderedItemsControl pass straight through.
 */
using BPAClientServices.Interfaces;
using BPAClientServices.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BPAClientControl.Services.Converters {
    [ValueConversion(typeof(object), typeof(ISystemItem))]
    internal class SystemItemClone : IValueConverter {
        #region Nested Types

        /// <summary>
        /// Pairs a display name with a child list. ChildItems is fixed at construction, while
        /// DisplayName stays settable.
        /// </summary>
        private class Container {
            #region Properties

            public IEnumerable ChildItems { get; }

            public string DisplayName { get; set; }

            #endregion

            #region Constructors

            public Container(string name, IEnumerable items) {
                this.DisplayName = name;
                this.ChildItems = items;
            }

            #endregion
        }

        #endregion

        #region Methods

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is HeaderedItemsControl headeredItemsControl)) return value;

            var contexed = headeredItemsControl.DataContext;

            if (contexed is ISystemContainerItemBase) return contexed;

            var newItems = new List<object>();
            // A DataContext that is itself enumerable supplies the children; otherwise the
            // control's own Items are walked.
            var items = contexed as IEnumerable ?? headeredItemsControl.Items;

            foreach (var child in items) {
                if (child is HeaderedItemsControl ctrl && ctrl.Visibility == Visibility.Visible) {
                    if (ctrl.DataContext is ISystemItem || ctrl.DataContext is IAPIItem) {
                        newItems.Add(ctrl.DataContext as ISystemItem);
                    } else {
                        // A child whose DataContext is neither a system item nor an API item gets
                        // a new SystemItem named from its header text.
                        newItems.Add(new SystemItem(ctrl.Header.ToString()));
                    }
                } else {
                    // Hidden controls and non-control children are both added as the objects
                    // themselves.
                    newItems.Add(child);
                }
            }

            return new Container(headeredItemsControl.Header.ToString(), newItems);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
