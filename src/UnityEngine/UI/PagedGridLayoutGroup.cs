using UnityEngine.Serialization;

namespace UnityEngine.UI
{
    [AddComponentMenu("Layout/Paged Grid Layout Group", 153)]
    /// <summary>
    /// Layout class that arranges items in a grid
    /// tweeked gridLayoutGroup where GridLayoutGroup calculates the number of rows and columns from the cellpadding
    /// Paged Grid layout allows for users to specify the number of rows and colums instead
    /// </summary>
    public class PagedGridLayoutGroup : LayoutGroup
    {
        /// <summary>
        /// Which corner should the first cell be placed in
        /// </summary>
        public enum Corner
        {
            /// <summary>
            /// Upper Left
            /// </summary>
            UpperLeft = 0,
            /// <summary>
            /// Upper Right
            /// </summary>
            UpperRight = 1,
            /// <summary>
            /// Lower Left
            /// </summary>
            LowerLeft = 2,
            /// <summary>
            /// Lower Right
            /// </summary>
            LowerRight = 3
        }

        /// <summary>
        /// Which axis should cells be placed along first
        /// </summary>
        public enum Axis
        {
            /// <summary>
            /// Horizontal
            /// </summary>
            Horizontal = 0,
            /// <summary>
            /// Vertical
            /// </summary>
            Vertical = 1
        }

        protected PagedGridLayoutGroup()
        {
        }

        [SerializeField]
        protected Corner m_StartCorner = Corner.UpperLeft;

        public Corner startCorner { get { return m_StartCorner; } set { SetProperty(ref m_StartCorner, value); } }

        [SerializeField]
        protected Axis m_StartAxis = Axis.Horizontal;

        public Axis startAxis { get { return m_StartAxis; } set { SetProperty(ref m_StartAxis, value); } }

        [SerializeField]
        protected Axis m_PageAxis = Axis.Horizontal;

        public Axis pageAxis { get { return m_PageAxis; } set { SetProperty(ref m_PageAxis, value); } }

        [SerializeField]
        protected Vector2 m_CellSize = new Vector2(100, 100);

        public Vector2 cellSize { get { return m_CellSize; } set { SetProperty(ref m_CellSize, value); } }

        [SerializeField]
        protected Vector2 m_Spacing = Vector2.zero;

        public Vector2 spacing { get { return m_Spacing; } set { SetProperty(ref m_Spacing, value); } }

        [SerializeField]
        protected Vector2Int m_ConstraintCount = new Vector2Int(1, 1);

        /// <summary>
        /// Setters clamp to at least 1; the serialized default is 1 by 1, since a zero
        /// product would divide by zero in page math.
        /// </summary>
        public int constraintCountX { get { return m_ConstraintCount.x; } set { SetProperty(ref m_ConstraintCount, new Vector2Int(Mathf.Max(1, value), m_ConstraintCount.y)); } }
        public int constraintCountY { get { return m_ConstraintCount.y; } set { SetProperty(ref m_ConstraintCount, new Vector2Int(m_ConstraintCount.x, Mathf.Max(1, value))); } }
        /// <summary>
        /// Cells per page, e.g. 3 columns by 2 rows gives 6.
        /// </summary>
        public int pageContraintCount { get { return m_ConstraintCount.x * m_ConstraintCount.y; } }

        /// <summary>
        /// Called by the layout system to calculate the horizontal layout size.
        /// Also see ILayoutElement
        /// </summary>
        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();

            // Preferred and minimum sizes are both the full size of all pages, so the parent can
            // scroll across them; flexible size -1 leaves it unset.
            SetLayoutInputForAxis(padding.horizontal + (getSize().x + spacing.x), padding.horizontal + (getSize().x + spacing.x), -1, 0);
        }

        /// <summary>
        /// Called by the layout system to calculate the vertical layout size.
        /// Also see ILayoutElement
        /// </summary>
        public override void CalculateLayoutInputVertical()
        {
            SetLayoutInputForAxis(padding.vertical + (getSize().y + spacing.y), padding.vertical + (getSize().y + spacing.y), -1, 1);
        }

        /// <summary>
        /// Called by the layout system
        /// Also see ILayoutElement
        /// </summary>
        public override void SetLayoutHorizontal()
        {
            SetCellsAlongAxis(0);
        }

        /// <summary>
        /// Called by the layout system
        /// Also see ILayoutElement
        /// </summary>
        public override void SetLayoutVertical()
        {
            SetCellsAlongAxis(1);
        }

        private void SetCellsAlongAxis(int axis)
        {
            // Normally a Layout Controller should only set horizontal values when invoked for the horizontal axis
            // and only vertical values when invoked for the vertical axis.
            // However, in this case we set both the horizontal and vertical position when invoked for the vertical axis.
            // Since we only set the horizontal position and not the size, it shouldn't affect children's layout,
            // and thus shouldn't break the rule that all horizontal layout must be calculated before all vertical layout.

            if (axis == 0)
            {
                // Only set the sizes when invoked for horizontal axis, not the positions.
                for (int i = 0; i < rectChildren.Count; i++)
                {
                    RectTransform rect = rectChildren[i];

                    m_Tracker.Add(this, rect,
                    DrivenTransformProperties.Anchors |
                    DrivenTransformProperties.AnchoredPosition |
                    DrivenTransformProperties.SizeDelta);

                    // Anchoring every cell to the top left lets the vertical pass place it by
                    // offsets alone.
                    rect.anchorMin = Vector2.up;
                    rect.anchorMax = Vector2.up;
                    rect.sizeDelta = cellSize;
                }
            }
            else
            {
                // Corner enum packs column in bit 0 and row in bit 1: UpperRight gives cornerX 1,
                // LowerLeft gives cornerY 1.
                int cornerX = (int)startCorner % 2;
                int cornerY = (int)startCorner / 2;

                // total columns and rows across all pages, used for mirroring
                Vector2Int totalCount = getTotalConstraintCount();

                // get the whole size of the screen, accounting for all pages
                Vector2 gridSize = getSize(); 
                Vector2 startOffset = new Vector2(
                    GetStartOffset(0, gridSize.x),
                    GetStartOffset(1, gridSize.y)
                );

                for (int i = 0; i < rectChildren.Count; i++)
                {
                    int positionX, positionY; // get the tile's xy coordinate in the entire grid, accounting for all pages
                    getPosition(i, out positionX, out positionY);

                    // Mirroring uses the count across all pages, so positions stay within the grid.
                    if (cornerX == 1) // starting at the right hand corner
                        positionX = totalCount.x - 1 - positionX;
                    if (cornerY == 1)
                        positionY = totalCount.y - 1 - positionY;

                    // Place tile in its position, taking padding and spacing into account
                    SetChildAlongAxis(rectChildren[i], 0, startOffset.x + (cellSize[0] + spacing[0]) * positionX, cellSize[0]);
                    SetChildAlongAxis(rectChildren[i], 1, startOffset.y + (cellSize[1] + spacing[1]) * positionY, cellSize[1]);
                }
            }
        }

        /// <summary>
        /// Columns and rows of every page laid side by side along pageAxis, e.g. 7 children, 3 by
        /// 2 per page, horizontal paging: 2 pages, 6 by 2 cells.
        /// </summary>
        private Vector2Int getTotalConstraintCount()
        {
            // get the total amount of pages
            int pageCount = Mathf.CeilToInt((float)rectChildren.Count / (float)pageContraintCount);

            // add the page count to the appropriate axis
            return new Vector2Int(
                (pageAxis == Axis.Horizontal ? pageCount : 1) * constraintCountX,
                (pageAxis == Axis.Vertical ? pageCount : 1) * constraintCountY
            );
        }

        /// <summary>
        /// Total size of every page laid side by side along pageAxis.
        /// </summary>
        private Vector2 getSize()
        {
            Vector2Int actualConstraintCount = getTotalConstraintCount();

            return new Vector2(
                actualConstraintCount.x * (cellSize.x + spacing.x) - spacing.x, // subtract spacing.x at the end because last element does not need spacing
                actualConstraintCount.y * (cellSize.y + spacing.y) - spacing.y);
        }

        // i = index of element in array
        // positionX/Y = which column/row the element is at
        private void getPosition(int i, out int positionX, out int positionY)
        {
            positionX = positionY = 0;

            // get the tile's xy coordinate relative to its page
            int currentPositionInPage = i % pageContraintCount;
            // Horizontal fills a row before moving down; vertical fills a column before moving
            // right.
            switch (startAxis)
            {
                case Axis.Horizontal:
                    positionX = currentPositionInPage % constraintCountX;
                    positionY = currentPositionInPage / constraintCountX;
                    break;
                case Axis.Vertical:
                    positionX = currentPositionInPage / constraintCountY;
                    positionY = currentPositionInPage % constraintCountY;
                    break;
            }

            // e.g. index 7 with 6 per page is page 1.
            int currentPage = i / pageContraintCount;
            switch (pageAxis)
            {
                case Axis.Horizontal:
                    // Pages are laid one after another, shifting by a whole page's columns or
                    // rows.
                    positionX += currentPage * constraintCountX;
                    break;
                case Axis.Vertical:
                    positionY += currentPage * constraintCountY;
                    break;
            }
        }
    }
}
