/*
 * Turns a file or folder path into a WPF image. It asks the Windows shell for the path's icon
 * through SHGetFileInfo, converts the returned icon handle into a BitmapSource, then destroys the
 * handle. Paths that do not exist on disk still get a generic icon chosen from the name and the
 * directory flag, and a missing icon or a failed conversion yields null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;
using System.IO;
using System.Security.Policy;
using System.Data.SQLite;

namespace ProcessGoWithDrag
{
    public class ShellIconHelper
    {
        #region Win32 API

        // 声明抓图相关常量
        public const uint SHGFI_ICON = 0x100;
        public const uint SHGFI_LARGEICON = 0x0;
        public const uint SHGFI_SMALLICON = 0x1;
        public const uint SHGFI_USEFILEATTRIBUTES = 0x10;

        // 声明抓图Win32 API函数
        [DllImport("shell32.dll")]
        public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes,
            ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags);

        // 声明释放图标的API函数
        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        // SHFILEINFO结构
        public struct SHFILEINFO
        {
            /// <summary>
            /// Field order and the fixed string sizes follow the native structure's layout, because
            /// SHGetFileInfo writes into it by reference.
            /// </summary>
            public IntPtr hIcon;
            public IntPtr iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        };

        #endregion

        /// <summary>
        /// 根据文件路径获取图标
        /// </summary>
        /// <param name="path">文件路径（如"C:\Windows\notepad.exe"）</param>
        /// <param name="isDirectory">是否是文件夹</param>
        /// <param name="largeIcon">是否获取大图标（true=32x32，false=16x16）</param>
        /// <returns>WPF的ImageSource对象</returns>
        public static ImageSource GetIcon(string path, bool isDirectory, bool largeIcon = true)
        {
            SHFILEINFO shfi = new SHFILEINFO();
            // Worked value: a large icon for an existing file gives 0x100 | 0x0 = 0x100, and a
            // small icon for a missing path ends as 0x100 | 0x1 | 0x10 = 0x111.
            uint flag = SHGFI_ICON | (largeIcon ? SHGFI_LARGEICON : SHGFI_SMALLICON);

            // 关键：路径无效时使用默认图标
            if (!File.Exists(path) && !Directory.Exists(path))
            {
                flag |= SHGFI_USEFILEATTRIBUTES;
            }

            // The shell reads this attribute value only when SHGFI_USEFILEATTRIBUTES is set, so
            // isDirectory matters only for paths that do not exist.
            uint attributes = isDirectory ? 0x10u : 0x0u; // FILE_ATTRIBUTE_DIRECTORY

            // The return value is ignored, and success is judged below by whether hIcon was filled
            // in.
            SHGetFileInfo(path, attributes, ref shfi,
                          (uint)Marshal.SizeOf(shfi), flag);

            // 检查图标句柄是否有效
            if (shfi.hIcon != IntPtr.Zero)
            {
                try
                {
                    // 尝试转换为WPF ImageSource
                    ImageSource imageSource = System.Windows.Interop.
                        Imaging.CreateBitmapSourceFromHIcon(
                            shfi.hIcon,
                            Int32Rect.Empty,
                            System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());

                    // 释放原始图标句柄
                    DestroyIcon(shfi.hIcon);

                    return imageSource;
                }
                catch
                {
                    return null; // 转换失败返回null
                }
            }

            return null; // 无图标时返回null
        }

    }
}
