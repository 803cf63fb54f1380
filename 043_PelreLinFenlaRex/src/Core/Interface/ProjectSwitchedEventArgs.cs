/*
 * Event data for a project switch, pairing the project active before with the one active after;
 * both references are stored unchecked, so either may be null.
 */
using System;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// プロジェクト切り替え時のイベント引数です。
    /// </summary>
    public class ProjectSwitchedEventArgs : EventArgs
    {
        /// <summary>
        /// 切り替え前のプロジェクトを取得します。
        /// </summary>
        public PELTELOR.ElreVia.Core.IProject OldProject { get; private set; }

        /// <summary>
        /// 切り替わったプロジェクトを取得します。
        /// </summary>
        public PELTELOR.ElreVia.Core.IProject NewProject { get; private set; }

        /// <summary>
        /// イベント引数を生成します。
        /// </summary>
        /// <param name="oldProject">切り替え前のプロジェクト</param>
        /// <param name="newProject">切り替わったプロジェクト</param>
        public ProjectSwitchedEventArgs(PELTELOR.ElreVia.Core.IProject oldProject, PELTELOR.ElreVia.Core.IProject newProject)
        {
            // Both are assigned without validation, so passing the same project twice yields an
            // OldProject equal to NewProject.
            this.OldProject = oldProject;
            this.NewProject = newProject;
        }
    }
}
