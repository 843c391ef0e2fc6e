/*
 * Drives a reorderable RecyclerView of menu item titles. OnCreateViewHolder wires each row's click
 * to ItemClick with the row's adapter position. SimpleItemTouchHelperCallback takes this adapter
 * as its IItemTouchHelper and turns a long-press drag into onItemMove calls. Those calls reorder
 * the public list in place and notify the view.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Java.Lang;
using Shared.ViewModels;

namespace AirWare.UI.Views.Adapters
{
    public class RecyclerViewAdapter : RecyclerView.Adapter, IItemTouchHelper
    {
        private Context context;
        public List<MyListItems> list;

        /// <summary>
        /// Raised with the adapter position of the tapped row.
        /// </summary>
        public event EventHandler<int> ItemClick;

        public RecyclerViewAdapter(Context context, List<MyListItems> list)
        {
            this.context = context;
            this.list = list;
        }

        public override int ItemCount => list.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Holders come only from OnCreateViewHolder below, so the as-cast finds an
            // ImageAdapterViewHolder.
            ImageAdapterViewHolder vh = holder as ImageAdapterViewHolder;
            vh.Caption.Text = list[position].Title;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.MyListCellMenuItem, parent, false);


            ImageAdapterViewHolder view_holder = new ImageAdapterViewHolder(itemView, OnClick);
            return view_holder;
        }

        private void OnClick(int obj)
        {
            if (ItemClick != null)
                ItemClick(this, obj);
        }

        /// <summary>
        /// Moves one item by swapping it step by step towards toPosition, so each item in between
        /// shifts one place. Example: moving from 1 to 3 on [A,B,C,D] swaps 1-2, then 2-3, giving
        /// [A,C,D,B]. Equal positions swap nothing but still notify.
        /// </summary>
        public void onItemMove(int fromPosition, int toPosition)
        {
            if (fromPosition < toPosition)
            {
                for (int i = fromPosition; i < toPosition; i++)
                {
                    MyListItems misL = list[i];
                    list[i] = list[i + 1];
                    list[i + 1] = misL;
                }
            }
            else
            {
                for (int i = fromPosition; i > toPosition; i--)
                {
                    MyListItems misL = list[i];
                    list[i] = list[i - 1];
                    list[i - 1] = misL;
                }
            }
            NotifyItemMoved(fromPosition, toPosition);
        }

        public void onItemDismiss(int position)
        {

        }


    }
    public class ImageAdapterViewHolder : RecyclerView.ViewHolder
    {
        public TextView Caption { get; private set; }
        public System.Type TargetActivity { get; set; }

        public ImageAdapterViewHolder(View itemView, Action<int> listener) : base(itemView)
        {

            Caption = itemView.FindViewById<TextView>(Resource.Id.CellTitle);

            // AdapterPosition is read at click time, so the reported index follows moves made
            // after the holder was created.
            itemView.Click += (sender, e) => listener(base.AdapterPosition);
        }
    }

    public class SimpleItemTouchHelperCallback : ItemTouchHelper.Callback
    {
        private IItemTouchHelper mAdapter;

        public SimpleItemTouchHelperCallback(IItemTouchHelper adapter)
        {
            mAdapter = adapter;
        }

        /// <summary>
        /// Dragging is allowed in all four directions and no swipe direction is set, so rows can be
        /// reordered but not swiped.
        /// </summary>
        public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            int dragFlags = ItemTouchHelper.Up | ItemTouchHelper.Down | ItemTouchHelper.Left | ItemTouchHelper.Right;
            int swipeFlags = 0;
            return MakeMovementFlags(dragFlags, swipeFlags);
        }

        public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
        {
            // Called as the dragged row passes another row; returning true tells ItemTouchHelper
            // the move was applied.
            mAdapter.onItemMove(viewHolder.AdapterPosition, target.AdapterPosition);
            return true;
        }

        public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
        {
            mAdapter.onItemDismiss(viewHolder.AdapterPosition);
        }

        /// <summary>
        /// Dragging starts with a long press on a row.
        /// </summary>
        public override bool IsLongPressDragEnabled
        {
            get
            {
                return true;
            }
        }

        public override bool IsItemViewSwipeEnabled
        {
            get
            {
                return true;
            }
        }
    }
}
