/*
 * Keeps at most one enhancement item checked at a time. Each EnhancementItem raises a notification
 * on every property assignment. EnhancementItems listens to items as they are inserted and, when
 * one becomes checked, unchecks the rest and records it as CheckedItem.
 */
using BelneLia.EDR.Components.UtilityForms.Base;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace BelneLia.EDR.Components.UtilityForms.SearchEnhancements
{
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class EnhancementItem : NotifiableBase
    {
        private string id;
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                Notify(nameof(Name));
            }
        }

        public string Id
        {
            get { return id; }
            set
            {
                id = value;
                Notify(nameof(Id));
            }
        }

        private bool isChecked;

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                Notify(nameof(IsChecked));
            }
        }

        /// <summary>
        /// Starts at -1 until assigned, so an item whose InternalId was never set is matched by
        /// SetCheckedItem(-1).
        /// </summary>
        private int internalId = -1;
        private string name;

        public int InternalId
        {
            get { return internalId; }
            set
            {
                internalId = value;
                Notify(nameof(InternalId));
            }
        }

        /// <summary>
        /// Builds a new item from the four values; the copy belongs to no EnhancementItems until
        /// inserted, so checking it unchecks nothing.
        /// </summary>
        public EnhancementItem Clone()
        {
            return new EnhancementItem() { Id = Id, InternalId = InternalId, Name = Name, IsChecked = IsChecked };
        }
    }


    public class EnhancementItems : ObservableCollection<EnhancementItem>
    {
        private EnhancementItem checkedItem;

        public EnhancementItem CheckedItem
        {
            get { return checkedItem; }
            set
            {
                checkedItem = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CheckedItem)));
            }
        }
        /// <summary>
        /// Subscribing here ties each inserted item into the single-check rule, since
        /// ObservableCollection routes both Add and Insert through InsertItem.
        /// </summary>
        protected override void InsertItem(int index, EnhancementItem item)
        {
            base.InsertItem(index, item);
            item.PropertyChanged += IsCheckedChanged;
        }

        /// <summary>
        /// Only IsChecked changes matter here. An item that becomes checked unchecks all the others
        /// and becomes CheckedItem. An item that is unchecked clears CheckedItem only if it was the
        /// checked one.
        /// </summary>
        private void IsCheckedChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(EnhancementItem.IsChecked))
            {
                var senderItem = sender as EnhancementItem;
                if (senderItem.IsChecked)
                {
                    foreach (var item in Items)
                    {
                        if (item != senderItem)
                        {
                            // Each uncheck raises IsCheckedChanged again; the one of the earlier
                            // checked item sets CheckedItem to null, so CheckedItem is assigned
                            // last.
                            item.IsChecked = false;
                        }
                    }
                    CheckedItem = senderItem;
                }
                else if (senderItem == CheckedItem)
                {
                    CheckedItem = null;
                }
            }
        }

        /// <summary>
        /// Picks the first item whose InternalId matches and leaves every IsChecked flag as it is;
        /// with items numbered 3 and 5, passing 7 finds nothing and sets CheckedItem to null.
        /// </summary>
        public void SetCheckedItem(int internalId)
        {
            foreach (var item in Items)
            {
                if (item.InternalId == internalId)
                {
                    CheckedItem = item;
                    return;
                }
            }

            CheckedItem = null;
        }
    }
}
