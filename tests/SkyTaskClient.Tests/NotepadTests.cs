using SkyTaskClient.Https;
using SkyTaskClient.Models;
using SkyTaskClient.ViewModels;
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace SkyTaskClient.Tests
{
    public class NotepadTests
    {
        [Fact]
        public void NoteIsSavedAsTypedHiddenReopenedAndDeleted()
        {
            // Each run uses its own temporary config file. The FilesInfo root is required because
            // NewXML looks it up.
            SystemState.configPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.WriteAllText(SystemState.configPath, "<FilesInfo />");
            // 与 MainWindow 新建便签一样：NewXML，再按 XML 中的信息加载
            NotepadWindowViewModel.NewXML(7);
            // Left 10 and Top 20 differ from the 0 that NewXML writes, so the assertion shows the
            // position comes from this object.
            NotepadFile file = new NotepadFile { FileID = 7, Name = "新笔记", Path = "Files\\T7.txt", IsShow = true, Left = 10, Top = 20, Width = 300, Height = 300 };
            SystemState.NotepadFiles.Add(file);
            NotepadWindowViewModel vm = new NotepadWindowViewModel { IsShow = true };
            vm.LoadNotepadWindow(file);
            // 内容文件尚不存在时，位置和大小也按 XML 中的信息加载
            Assert.Equal(new double[] { 10, 20, 300, 300 }, new[] { vm.LeftPro, vm.TopPro, vm.WidthPro, vm.HeightPro });
            // The Files folder must exist under the base directory, or LoadNotepadWindow throws
            // when it creates the file.
            string txtPath = AppDomain.CurrentDomain.BaseDirectory + file.Path;

            // There is no explicit save: each setter writes to disk right away.
            vm.ContentStr = "第一行\r\n第二行";
            vm.TitleStr = "购物清单";
            Assert.Equal("第一行\r\n第二行", File.ReadAllText(txtPath));
            Assert.Equal("购物清单", Note().Element("Name").Value);

            vm.LeftPro = 120;
            vm.TopPro = 80;
            vm.WidthPro = 250;
            vm.HeightPro = 200;
            // Hiding writes the position and size, with doubles stored as "120", and sets IsShow
            // to false.
            vm.HideCommand.Execute(null);
            Assert.Equal(new[] { "120", "80", "250", "200", "false" },
                new[] { "Left", "Top", "Width", "Height", "IsShow" }.Select(name => Note().Element(name).Value));

            // A fresh view model reads the file back, which checks that \r\n survives the round
            // trip.
            NotepadWindowViewModel reopened = new NotepadWindowViewModel();
            reopened.LoadNotepadWindow(file);
            Assert.Equal("第一行\r\n第二行", reopened.ContentStr);

            vm.DeleteNote();
            Assert.Empty(XDocument.Load(SystemState.configPath).Root.Elements("File"));
            Assert.False(File.Exists(txtPath));
            Assert.DoesNotContain(file, SystemState.NotepadFiles);
            File.Delete(SystemState.configPath);
        }

        private static XElement Note()
        {
            return XDocument.Load(SystemState.configPath).Root.Element("File");
        }
    }
}
