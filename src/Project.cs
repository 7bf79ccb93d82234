using System;
using System.Collections.Generic;

namespace ProcessGoWithDrag
{
    /// <summary>
    /// 项目/分类数据模型
    /// </summary>
    [Serializable]
    public class Project
    {
        /// <summary>
        /// 项目唯一ID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 项目名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 关联的颜色主题
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Every new Project is stamped with the local time when it is constructed. Any later
        /// assignment to CreatedDate replaces that value.
        /// </summary>
        public Project()
        {
            CreatedDate = DateTime.Now;
        }
    }

    /// <summary>
    /// WorkPlanData类，用于序列化整个数据状态
    /// </summary>
    [Serializable]
    public class WorkPlanData
    {
        /// <summary>
        /// 任务列表
        /// </summary>
        public List<WorkTask> Tasks { get; set; }

        /// <summary>
        /// 项目/分类列表
        /// </summary>
        public List<Project> Projects { get; set; }

        /// <summary>
        /// Both lists start empty rather than null, so callers can add to them or enumerate them
        /// right after construction.
        /// </summary>
        public WorkPlanData()
        {
            Tasks = new List<WorkTask>();
            Projects = new List<Project>();
        }
    }
}
