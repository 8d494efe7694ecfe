using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Diagnostics.CodeAnalysis;

namespace GalveDex
{
    #region Delegates

    /// <summary>
    /// Delegates of this type are used to return the value of a column.
    /// </summary>
    /// <param name="rowObject">The model object whose aspect is to be calculated.</param>
    public delegate object AspectGetterDelegate(Object rowObject);

    /// <summary>
    /// Delegates of this type are used to put changed values back into the model object.
    /// </summary>
    /// <param name="rowObject">The model object whose aspect is to be changed.</param>
    /// <param name="newValue">The new value of the aspect.</param>
    public delegate void AspectPutterDelegate(Object rowObject, Object newValue);

    /// <summary>
    /// Delegates of this type are used to convert an Aspect value into an appropriate string.
    /// </summary>
    public delegate string AspectToStringConverterDelegate(Object value);

    /// <summary>
    /// Delegates of this type are used to return whether a model object is checked. 
    /// </summary>
    public delegate bool CheckStateGetterDelegate(Object rowObject);

    /// <summary>
    /// Delegates of this type are used to set the check state of a model object.
    /// </summary>
    public delegate CheckState CheckStatePutterDelegate(Object rowObject, CheckState newValue);

    /// <summary>
    /// Delegates of this type are used to extract the grouping key for a given model object
    /// </summary>
    public delegate Object GroupKeyGetterDelegate(Object rowObject);

    /// <summary>
    /// Delegates of this type are used to convert group keys to title strings
    /// </summary>
    public delegate string GroupKeyToTitleConverterDelegate(Object groupKey);

    /// <summary>
    /// Delegates of this type are used to return the image selector of a model object
    /// </summary>
    public delegate Object ImageGetterDelegate(Object rowObject);

    /// <summary>
    /// Delegates of this type are used to draw things.
    /// </summary>
    public delegate bool RenderDelegate(EventArgs e, Graphics g, Rectangle r, Object rowObject);

    /// <summary>
    /// Delegates of this type are used to format a ListViewItem
    /// </summary>
    public delegate void RowFormatterDelegate(ListViewItem olvItem);

    /// <summary>
    /// Delegates of this type are used to fetch a model given its index
    /// </summary>
    public delegate Object RowGetterDelegate(int rowIndex);

    /// <summary>
    /// Delegates of this type are used to sort a ListView by a given column in a given order
    /// </summary>
    public delegate void SortDelegate(ColumnHeader column, SortOrder sortOrder);
    #endregion

}
