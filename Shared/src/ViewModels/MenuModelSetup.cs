/*
 * Menu setup state for a model: a switch and a list of checked menu entries, plus several obsolete
 * settings that are still carried along. Copy builds an independent instance. It copies every
 * property and copies each list item through MyListItems.Copy, so editing the copy's list or its
 * items leaves the original unchanged.
 */
using System;
using System.Collections.Generic;

namespace Shared.ViewModels
{
    public class MenuModelSetup
    {
        public bool MyListSwitch { get; set; }
        public List<MyListItems> MyListCheckedItems { get; set; }
        [Obsolete]
        public String Receiver { get; set; }
        [Obsolete("Use Model.MonitorChannelCount instead")]
        public String ChannelCount { get; set; }
        [Obsolete]
        public bool AS3X { get; set; }
        [Obsolete]
        public bool AS3000 { get; set; }
        [Obsolete]
        public bool Barometer { get; set; }
        /// <summary>
        /// The only setting in this class whose initial value is not the type default: it starts
        /// true.
        /// </summary>
        [Obsolete]
        public bool FwdProgramming { get; set; } = true;
        [Obsolete("Use Model.EnableXPlusAccess instead")]
        public bool XPlus { get; set; }

        public MenuModelSetup()
        {
            // An auto-property without an initializer is still null at this point, so a new empty
            // list is always created here.
            if(MyListCheckedItems == null)
            {
                 MyListCheckedItems = new List<MyListItems>();
            }
        }

        /// <summary>
        /// Obsolete properties are copied along with the rest, so values set through them survive a
        /// copy.
        /// </summary>
        public MenuModelSetup Copy()
        {
            return new MenuModelSetup()
            {
                AS3000 = AS3000,
                AS3X = AS3X,
                Barometer = Barometer,
                ChannelCount = ChannelCount,
                Receiver = Receiver,
                FwdProgramming = FwdProgramming,
                MyListCheckedItems = CopyListItems(MyListCheckedItems),
                MyListSwitch = MyListSwitch,
                XPlus = XPlus
            };
        }

        /// <summary>
        /// srcList must not be null; foreach over a null list throws NullReferenceException. An
        /// empty list gives an empty copy.
        /// </summary>
        protected List<MyListItems> CopyListItems(List<MyListItems> srcList)
        {
            List<MyListItems> newList = new List<MyListItems>();
            foreach (var item in srcList)
            {
                newList.Add(item.Copy());
            }
            return newList;
        }
    }

    public class MyListItems
    {
        public MenuActivityID Id { get; set; }
        public bool IsChecked { get; set; }
        public String Title { get; set; }
        public bool IsDialog { get; set; }

        /// <summary>
        /// Copies all four values. Title is a string, so sharing the reference does not tie the two
        /// items together.
        /// </summary>
        public MyListItems Copy()
        {
            return new MyListItems
            {
                Id = Id,
                IsChecked = IsChecked,
                Title = Title,
                IsDialog = IsDialog
            };
        }
    }
}
