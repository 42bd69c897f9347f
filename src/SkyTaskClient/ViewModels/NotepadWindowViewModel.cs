/*
 * Backs one sticky-note window. The note's title, position, size and visibility are kept as a File
 * element under the FilesInfo root of the XML at SystemState.configPath, matched by FileID, while
 * the note body is kept in a text file at FilePath under the application directory.
 * LoadNotepadWindow fills the properties from a NotepadFile, and because the TitleStr and
 * ContentStr setters save on every change, loading itself writes the XML name and rewrites the
 * text file. SaveXML updates the matching element or, when none exists, appends a default one
 * through NewXML. SaveTxt, SaveXML and DeleteNote log exceptions through Logger.Instance.Log,
 * while LoadNotepadWindow and a direct NewXML call let them propagate.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using SkyTaskClient.Https;
using SkyTaskClient.Models;
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace SkyTaskClient.ViewModels
{
    public class NotepadWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Set in the constructor, so it refers to the most recently created instance; with several
        /// notes open, earlier ones are not reachable through it.
        /// </summary>
        public static NotepadWindowViewModel Instance { get; set; }
        /// <summary>
        /// Written to the IsShow element by SaveXML; HideCommand sets it to false before saving.
        /// </summary>
        public bool IsShow = false;

        public NotepadWindowViewModel()
        {
            Instance = this;
        }

        private string _titleStr = "新建标题";

        public int FileId { get; set; }

        public string FilePath { get; set; }

        /// <summary>
        /// 左上角标题，弹出窗口后，在这里输入标题名称，可以更改标题
        /// </summary>
        public string TitleStr
        {
            get { return _titleStr; }
            set
            {
                // Returning on an equal value avoids reloading and rewriting the XML when a
                // binding pushes back the same title.
                if (_titleStr == value) return;
                _titleStr = value;
                // Passing true writes only Name and IsShow, so stored geometry is left as it was.
                SaveXML(true);
                RaisePropertyChanged("TitleStr");
            }
        }

        private string _contentStr = "内容";

        /// <summary>
        /// 标题下的记事内容
        /// </summary>
        public string ContentStr
        {
            get { return _contentStr; }
            set
            {
                if (_contentStr == value) return;
                _contentStr = value;
                // Every change truncates and rewrites the whole body file.
                SaveTxt();
                RaisePropertyChanged("ContentStr");
            }
        }

        public double LeftPro { get; set; }
        public double TopPro { get; set; }
        public double WidthPro { get; set; }
        public double HeightPro { get; set; }

        /// <summary>
        /// Static, so content writes from all note instances go through this one lock, one at a
        /// time.
        /// </summary>
        public static object isSaveing = new object();

        private void SaveTxt()
        {
            try
            {
                if (ContentStr == null) return;
                lock (isSaveing)
                {
                    // FileMode.Create makes the file or truncates an existing one; FilePath is
                    // appended to the base directory as-is, e.g. Files\T7.txt as written by
                    // NewXML.
                    using (FileStream fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + FilePath, FileMode.Create))
                    {
                        using (StreamWriter sw = new StreamWriter(fs))
                        {
                            sw.Write(ContentStr);
                            sw.Flush();
                            sw.Close();
                            fs.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex);
            }
        }

        /// <summary>
        /// Returns on null. If the body file is missing it creates an empty one and returns, so
        /// ContentStr keeps its previous value. Otherwise it reads the file as UTF-8, rebuilds
        /// notepadFile.Txt and assigns it to ContentStr, which writes the same text back through
        /// SaveTxt.
        /// </summary>
        public void LoadNotepadWindow(NotepadFile notepadFile)
        {
            if (notepadFile == null) return;
            FileId = notepadFile.FileID;
            FilePath = notepadFile.Path;
            // FileId is set first so that, when the title differs, the setter's SaveXML updates
            // this note's element rather than another one.
            TitleStr = notepadFile.Name;
            LeftPro = notepadFile.Left;
            TopPro = notepadFile.Top;
            WidthPro = notepadFile.Width;
            HeightPro = notepadFile.Height;
            string filepath = AppDomain.CurrentDomain.BaseDirectory + notepadFile.Path;
            if (!File.Exists(filepath))
            {
                FileStream fs = File.Create(filepath);
                fs.Close();
                return;
            }
            StreamReader reader = new StreamReader(filepath, System.Text.Encoding.UTF8);
            notepadFile.Txt = "";
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                // Lines are joined with \r\n, but while the text so far is blank each line
                // replaces it, e.g. lines "", "a", "b" give "a\r\nb".
                if (!string.IsNullOrWhiteSpace(notepadFile.Txt))
                {
                    notepadFile.Txt += "\r\n";
                    notepadFile.Txt += line;
                }
                else
                {
                    notepadFile.Txt = line;
                }
            }

            //记事本内容，这个控件内容
            reader.Close();
            // Assigning ContentStr here triggers SaveTxt.
            ContentStr = notepadFile.Txt;
        }

        /// <summary>
        /// With isTitle true it writes Name and IsShow; with false it also writes Left, Top, Width
        /// and Height. Only the first File element whose FileID text equals FileId is changed.
        /// </summary>
        public void SaveXML(bool isTitle)
        {
            try
            {
                XDocument xdoc = XDocument.Load(SystemState.configPath);
                XElement root = xdoc.Element("FilesInfo");
                root.Elements("File");
                var files = root.Elements("File").Where(e => e.Element("FileID").Value == FileId.ToString());
                if (files.Count() > 0)
                {
                    var singleFile = files.First();
                    singleFile.SetElementValue("Name", TitleStr);
                    if (!isTitle)
                    {
                        singleFile.SetElementValue("Left", LeftPro);
                        singleFile.SetElementValue("Top", TopPro);
                        singleFile.SetElementValue("Width", WidthPro);
                        singleFile.SetElementValue("Height", HeightPro);
                    }
                    singleFile.SetElementValue("IsShow", IsShow);
                    // Saving the root element writes FilesInfo back over the config file.
                    root.Save(SystemState.configPath);
                }
                else
                {
                    // When no element matches, a default entry is appended instead, and TitleStr
                    // and geometry are not written in this call.
                    NewXML(FileId);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex);
            }
        }

        /// <summary>
        /// Appends a File element with the given id and defaults: name 新笔记, at 0,0, 300 by 300,
        /// shown, body path Files\T{id}.txt (id 7 gives Files\T7.txt). It does not check whether
        /// the id already exists.
        /// </summary>
        public static void NewXML(int id)
        {
            XDocument xdoc = XDocument.Load(SystemState.configPath);
            XElement root = xdoc.Element("FilesInfo");
            root.Elements("File");

            //记事本 标题
            XElement newEle = new XElement("File", new XElement("FileID", id),
                                                    new XElement("Name", "新笔记"),
                                                    new XElement("Left", "0"),
                                                    new XElement("Top", "0"),
                                                    new XElement("Width", "300"),
                                                    new XElement("Height", "300"),
                                                    new XElement("IsShow", "true"),
                                                    new XElement("Path", "Files\\T" + id + ".txt"),
                                                    new XElement("Foreground", "#FFC6C9C7"));
            root.Add(newEle);
            root.Save(SystemState.configPath);
        }

        /// <summary>
        /// Removes the first matching XML element, the body file and the entry with the same FileID
        /// from SystemState.NotepadFiles, in that order.
        /// </summary>
        public void DeleteNote()
        {
            try
            {
                XDocument xdoc = XDocument.Load(SystemState.configPath);
                XElement root = xdoc.Element("FilesInfo");
                root.Elements("File");
                var files = root.Elements("File").Where(e => e.Element("FileID").Value == FileId.ToString());
                if (files.Count() > 0)
                {
                    files.First().Remove();
                }
                // The XML is saved even when no element matched.
                root.Save(SystemState.configPath);
                string delUrl = AppDomain.CurrentDomain.BaseDirectory + FilePath;
                if (File.Exists(delUrl))
                {
                    File.Delete(delUrl);
                }
                SystemState.NotepadFiles.Remove(SystemState.NotepadFiles.FirstOrDefault(F => F.FileID == FileId));
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(ex);
            }
        }

        /// <summary>
        /// 关闭笔记中的命令，先保存到本地，再隐藏(记事本内容改变的时候，每次都保存了，在这里再次保存，以防万一)
        /// 保存后再隐藏弹出的记事本
        /// </summary>
        public RelayCommand HideCommand
        {
            get
            {
                // Created on first access and cached in hideCommand.
                return hideCommand ?? (hideCommand = new RelayCommand(() =>
                {
                    IsShow = false;
                    // Passing false saves geometry along with the hidden state.
                    SaveXML(false);//记事本窗口关闭后保存记事本状态
                }));
            }
        }

        private RelayCommand hideCommand;
    }
}
