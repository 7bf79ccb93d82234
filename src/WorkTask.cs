/*
 * Defines a work-plan task, mirroring a workplan row, and its priority, whose numbers are what the
 * table stores and what MainWindow casts back.
 */
using System;

namespace ProcessGoWithDrag
{
    /// <summary>
    /// 任务优先级，数值即 PriorityComboBox 的索引
    /// </summary>
    public enum TaskPriority
    {
        Low = 0,
        Medium = 1,
        High = 2
    }

    /// <summary>
    /// 工作计划任务，对应 workplan 表的一行
    /// </summary>
    [Serializable]
    public class WorkTask
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public DateTime DueDate { get; set; }

        public TaskPriority Priority { get; set; }

        /// <summary>
        /// 由优先级得出的颜色
        /// </summary>
        public string PriorityColor
        {
            get
            {
                // High gives red, Low gives green, and Medium or any unnamed value gives orange.
                switch (Priority)
                {
                    case TaskPriority.High: return "#F44336"; // 红色
                    case TaskPriority.Low: return "#4CAF50"; // 绿色
                    default: return "#FF9800"; // 橙色
                }
            }
        }

        /// <summary>
        /// Holds the class_id column as text.
        /// </summary>
        public string ProjectId { get; set; }

        public string ProjectName { get; set; }

        public string ProjectColor { get; set; }

        public bool IsCompleted { get; set; }

        /// <summary>
        /// A new task starts at Medium priority, due today.
        /// </summary>
        public WorkTask()
        {
            Priority = TaskPriority.Medium;
            DueDate = DateTime.Today;
        }
    }
}
