// Stand-in for Scan Center's native scan framework: scanning (blank placeholder page images copied into
// the temp folder), the review job (pages with rotation, crop, brightness, contrast, auto-crop), saving
// pages into the chosen folder, e-mail and the desktop-shortcut workflow.
namespace ScanFramework
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.IO;
  using System.Linq;
  using System.Xml.Linq;

  public partial class Framework
  {
    /// One scanned page of the review job.
    private class Page
    {
      public string File;
      public string PaperSize;
      public double Rotation = 0;
      public string Crop = "";        //!< "l,t,r,b"; "" = the whole page
      public string PrevCrop = "<croprect>0,0,0,0</croprect>";
      public double Brightness = 50;
      public double Contrast = 50;
      public bool AutoCrop = false;
    }

    private List<Page> job_;                          //!< Pages of a scan without review
    private List<Page> review_ = new List<Page>();    //!< Pages of the review job
    private int current_ = -1;                        //!< Current review page (index)
    private bool inWorkflow_ = false;                 //!< Scan started by ExecuteWorkFlow
    private bool saveCancelled_ = false;              //!< The save-location dialog was cancelled

    private static readonly CultureInfo inv_ = CultureInfo.InvariantCulture;

    #region Scanning

    /// A new page: the blank placeholder image copied into the temp folder.
    private Page ScanPage()
    {
      string folder = Path.Combine(Path.GetTempPath(), "ScanCenter");
      Directory.CreateDirectory(folder);
      Page page = new Page();
      page.File = Path.Combine(folder, "page_" + Guid.NewGuid().ToString("N").Substring(0, 12) + ".png");
      page.PaperSize = ConfigValue("papersize");
      File.Copy(DataFile("blankpage.png"), page.File);
      return page;
    }

    private static void DeletePages(IEnumerable<Page> pages)
    {
      foreach (Page page in pages)
      {
        File.Delete(page.File);
      }
    }

    /// StartScan: pages from the feeder (all sheets, both sides with duplex) or one from the glass.
    /// Review scans go to the review job (appended, or inserted before the current page); other scans
    /// collect pages until the job is finished (multi-page files from the glass prompt for another page).
    private void StartScan(XElement request)
    {
      bool review = Value(request, "isreview").Equals("1");
      string target = review ? "ReviewPage" : "MainPage";
      if (connected_ == null)
      {
        lastErrorCode_ = 1;
        return;
      }
      lastErrorCode_ = 0;
      if (FindDevice((string)connected_.Attribute("name"), IsNetwork(connected_) ? (string)connected_.Attribute("ip") : "") == null)
      {
        Raise(target, "ScanStatus.Offline", "");
        return;
      }
      bool feeder = ConfigValue("docsource").Equals("DOCSOURCE_ADF");
      int count = feeder ? Convert.ToInt32((string)connected_.Attribute("adfpages")) * (ConfigValue("duplex").Equals("DUPLEX_ON") ? 2 : 1) : 1;
      if (count == 0)
      {
        // no page, e.g. the feeder asked of a scanner without one
        Raise(target, "ScanStatus.Failed", "");
        if (inWorkflow_)
        {
          inWorkflow_ = false;
          Raise(target, "WorkFlowStatus.Failed", "");
        }
        return;
      }
      if (review)
      {
        int at = (Value(request, "isinsert").Equals("1") && current_ >= 0) ? current_ : review_.Count;
        for (int i = 0; i < count; i++)
        {
          review_.Insert(at + i, ScanPage());
          current_ = at + i;
          Raise(target, "ScanStatus.PageEnd", PageInfo());
        }
        Raise(target, "ScanStatus.Finished", "");
        return;
      }
      string rescan = Value(request, "rescanNeeded");
      if (job_ == null || rescan.Length == 0)
      {
        job_ = new List<Page>();
      }
      if (rescan.Equals("1") && job_.Count > 0)
      {
        DeletePages(job_.GetRange(job_.Count - 1, 1));
        job_.RemoveAt(job_.Count - 1);
      }
      for (int i = 0; i < count; i++)
      {
        job_.Add(ScanPage());
      }
      string filetype = ConfigValue("filetype");
      if (!feeder && (filetype.Equals("FILETYPE_PDF") || filetype.Equals("FILETYPE_TIFF")))
      {
        Raise(target, "ScanStatus.PromptForRescan",
          new XElement("ScanPreview", new XElement("previewfile", job_[job_.Count - 1].File)).ToString(SaveOptions.DisableFormatting));
      }
      else
      {
        FinishScanJob(request);
      }
    }

    /// Saves the pages of the scan job with the given save settings and ends it.
    private void FinishScanJob(XElement settings)
    {
      if (job_ == null)
      {
        return;
      }
      string path = SavePages(job_, settings, "MainPage");
      DeletePages(job_);
      job_ = null;
      if (path != null)
      {
        Raise("MainPage", "ScanStatus.Finished", path);
      }
      if (inWorkflow_)
      {
        inWorkflow_ = false;
        Raise("MainPage", path != null ? "WorkFlowStatus.Done" : "WorkFlowStatus.Failed", "");
      }
    }

    /// Copies the pages into the save folder ("<filename>_0001.png", ...; e-mail pages into the temp
    /// folder) and returns the first saved file; null (and ScanStatus.Failed) when the folder cannot be written.
    private string SavePages(List<Page> pages, XElement settings, string target)
    {
      bool email = presetType_.Equals("EMAIL");
      Raise(target, email ? "EmailScan.Begin" : "ScanStatus.PostProcess", "");
      XElement stored = Fragment(GetSaveSettings());
      string folder = Value(settings, "directory");
      string name = Value(settings, "filename");
      folder = email ? Path.Combine(Path.GetTempPath(), "ScanCenter", "email") : (folder.Length > 0 ? folder : Value(stored, "directory"));
      name = name.Length > 0 ? name : (Value(stored, "filename").Length > 0 ? Value(stored, "filename") : "scan");
      string first = "";
      try
      {
        Directory.CreateDirectory(folder);
        int number = 1;
        foreach (Page page in pages)
        {
          string file;
          while (File.Exists(file = Path.Combine(folder, string.Format("{0}_{1:0000}.png", name, number))))
          {
            number++;
          }
          File.Copy(page.File, file);
          if (first.Length == 0)
          {
            first = file;
          }
        }
      }
      catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
      {
        Raise(target, "ScanStatus.Failed", "");
        return null;
      }
      return first;
    }

    /// Workflow of a desktop shortcut: connect, apply the preset; WorkFlowPropertySet answers the preset
    /// for the review screen, WorkFlowScanWithProp scans and saves.
    private void ExecuteWorkFlow(XElement request)
    {
      lastErrorCode_ = 0;
      inWorkflow_ = false;
      connected_ = FindDevice(Value(request, "devicename"), Value(request, "ipaddress"));
      if (connected_ == null)
      {
        Raise("MainPage", "ConnectionStatus.Failed", "");
        Raise("MainPage", "WorkFlowStatus.Failed", "");
        return;
      }
      config_ = null;
      Raise("MainPage", "ConnectionStatus.Connected", new XElement("processedsupported", (string)connected_.Attribute("processedsupported") ?? "true").ToString());
      string presetId = Value(request, "presetid");
      XElement preset = FindUserOrFactoryPreset(presetId);
      if (preset == null)
      {
        Raise("MainPage", "WorkFlowStatus.PresetError", "");
        Raise("MainPage", "WorkFlowStatus.Failed", "");
        return;
      }
      SetScanConfigInfo(preset.Descendants("ScanConfigData").First().ToString());
      presetType_ = (string)preset.Attribute("presetType");
      currentPresetId_ = presetId;
      if (Value(request, "id").Equals("WorkFlowPropertySet"))
      {
        XElement icons = new XElement("icons", XElement.Load(DataFile("icons.xml")).Elements());
        Raise("MainPage", "WorkFlowStatus.Done", new XElement("WorkFlowResult", new XElement("PresetData", preset), icons).ToString(SaveOptions.DisableFormatting));
        return;
      }
      inWorkflow_ = true;
      StartScan(Fragment("<mode>1</mode>" + GetSaveSettings()));
    }

    #endregion

    #region Review

    private string InvokeReview(string name, string payload)
    {
      XElement request = Fragment(payload);
      switch (name)
      {
        case "GetSaveSettings":
          if (saveCancelled_)
          {
            // the answer to a cancelled save-location dialog: nothing to save with
            saveCancelled_ = false;
            return "";
          }
          return GetSaveSettings();
        case "SetSaveSettings": SetSaveSettings(payload); return "";
        case "AbortScan":
          if (job_ != null)
          {
            DeletePages(job_);
            job_ = null;
          }
          Raise(null, "ScanStatus.Cancelled", "");
          return "";
        case "ResetScanPages": ResetScanPages(); return "";
        case "GetCurrentPageInfo": return current_ < 0 ? "" : PageInfo();
        case "GetPageInfo":
          GoTo(Convert.ToInt32(Value(request, "pagenumber")) - 1);
          Raise("ReviewPage", "Navigate.Success", PageInfo());
          return "";
        case "MoveFirstPage": GoTo(0); return PageInfo();
        case "MovePreviousPage": GoTo(current_ - 1); return PageInfo();
        case "MoveNextPage": GoTo(current_ + 1); return PageInfo();
        case "MoveLastPage": GoTo(review_.Count - 1); return PageInfo();
        case "DeletePage":
          if (current_ >= 0)
          {
            DeletePages(review_.GetRange(current_, 1));
            review_.RemoveAt(current_);
            GoTo(current_);
          }
          Raise("ReviewPage", "Delete.Success", PageInfo());
          return "";
        case "UndoScanSettings":
          if (current_ >= 0)
          {
            Page page = review_[current_];
            review_[current_] = new Page { File = page.File, PaperSize = page.PaperSize };
          }
          return PageInfo();
        case "GetThumnailList": Raise("ReviewPage", "UpdateThumbnailList.Success", Thumbnails()); return "";
        case "GetCurrentImageDimension":
          return Dimension(PageAt(request).PaperSize, Rotated(PageAt(request)));
        case "GetAutoCropInfo": return GetAutoCropInfo(request);
        case "GetPreviousCropDimension": return current_ < 0 ? "<croprect>0,0,0,0</croprect>" : review_[current_].PrevCrop;
        case "SaveCurrentCropDimension":
          if (review_.Count > 0)
          {
            XElement crop = request.Element("cropdim");
            PageAt(request).PrevCrop = crop != null ? string.Concat(crop.Nodes()) : payload;
          }
          return "";
        case "ApplyImageProcessing": ApplyImageProcessing(request); return "";
        case "CommitReviewImages": CommitReviewImages(request); return "";
      }
      return "";
    }

    private void GoTo(int index)
    {
      current_ = Math.Max(0, Math.Min(index, review_.Count - 1));
      if (review_.Count == 0)
      {
        current_ = -1;
      }
    }

    /// Page named by <pagenumber> (1-based) in the request, else the current page.
    private Page PageAt(XElement request)
    {
      string number = Value(request, "pagenumber");
      int index = number.Length > 0 ? Convert.ToInt32(number) - 1 : current_;
      return review_[Math.Max(0, Math.Min(index, review_.Count - 1))];
    }

    private void ResetScanPages()
    {
      DeletePages(review_);
      review_.Clear();
      current_ = -1;
    }

    /// Page size in inches (the UI shows cm where the region is metric), width and height.
    private static double[] PageSize(string paperSize)
    {
      XElement item = ScanConfig().Descendants("item").FirstOrDefault(i => (string)i.Attribute("id") == paperSize && i.Attribute("width") != null)
        ?? ScanConfig().Descendants("item").First(i => i.Attribute("width") != null);
      return new double[] { Math.Round((double)item.Attribute("width") / 25.4, 2), Math.Round((double)item.Attribute("height") / 25.4, 2) };
    }

    /// Dimension of a paper size (as scanned); the preview, as rotated, fits a 214 x 248 frame.
    private static string Dimension(string paperSize, double[] preview = null)
    {
      double[] size = PageSize(paperSize);
      preview = preview ?? size;
      double scale = Math.Min(214 / preview[0], 248 / preview[1]);
      return new XElement("Dimension", new XElement("Size",
        new XAttribute("Height", size[1].ToString(inv_)), new XAttribute("Width", size[0].ToString(inv_)),
        new XAttribute("Unit", "inch"),
        new XAttribute("PrevWidth", ((int)(preview[0] * scale)).ToString(inv_)), new XAttribute("PrevHeight", ((int)(preview[1] * scale)).ToString(inv_)))).ToString(SaveOptions.DisableFormatting);
    }

    /// Width and height of the page as rotated.
    private static double[] Rotated(Page page)
    {
      double[] size = PageSize(page.PaperSize);
      return ((int)page.Rotation / 90) % 2 == 0 ? size : new double[] { size[1], size[0] };
    }

    private static string Rect(double l, double t, double r, double b)
    {
      return string.Join(",", new double[] { l, t, r, b }.Select(v => Math.Round(v, 2).ToString(inv_)));
    }

    /// Auto-crop: 1 = switch on and answer the detected rectangle, 0 = switch off and answer what
    /// detection finds, 2 = switch off on every page. Detection finds the original inside the glass
    /// border of 4 % on every side.
    private string GetAutoCropInfo(XElement request)
    {
      string mode = Value(request, "autocrop");
      if (review_.Count == 0 || mode.Equals("2"))
      {
        review_.ForEach(p => p.AutoCrop = false);
        return "<croprect>0,0,0,0</croprect>";
      }
      Page page = PageAt(request);
      page.AutoCrop = mode.Equals("1");
      double[] size = Rotated(page);
      string rect = Rect(size[0] * 0.04, size[1] * 0.04, size[0] * 0.96, size[1] * 0.96);
      if (page.AutoCrop)
      {
        page.Crop = rect;
      }
      return "<croprect>" + rect + "</croprect>";
    }

    /// ApplyImageProcessing: rotation, crop, brightness, contrast of a page; the preview follows
    /// unless it runs in the background.
    private void ApplyImageProcessing(XElement request)
    {
      if (review_.Count == 0)
      {
        return;
      }
      Page page = PageAt(request);
      foreach (XElement e in request.Descendants())
      {
        string v = e.Value.Trim();
        switch (e.Name.LocalName)
        {
          case "rotation":
            double rotation = ((double.Parse(v, inv_) % 360) + 360) % 360;
            if (rotation != page.Rotation)
            {
              // the page turns: its crop (and auto-crop) start again from the whole page
              page.Crop = "";
              page.AutoCrop = false;
            }
            page.Rotation = rotation;
            break;
          case "croprect": page.Crop = v.Equals("0,0,0,0") ? "" : v; break;
          case "brightness": page.Brightness = double.Parse(v, inv_); break;
          case "contrast": page.Contrast = double.Parse(v, inv_); break;
        }
      }
      if (!Value(request, "isbgprocess").Equals("1"))
      {
        Raise("ReviewPage", "UpdatePreview.Success", PageInfo());
      }
    }

    /// Page information of the current review page.
    private string PageInfo()
    {
      XElement info = new XElement("PageInfo", new XElement("totalpagecount", review_.Count));
      if (current_ < 0)
      {
        info.Add(new XElement("validpage", 0));
        return info.ToString(SaveOptions.DisableFormatting);
      }
      Page page = review_[current_];
      double[] size = Rotated(page);
      bool edited = page.Rotation != 0 || page.Crop.Length > 0 || page.Brightness != 50 || page.Contrast != 50;
      info.Add(new XElement("validpage", 1), new XElement("previewfile", page.File),
        new XElement("uniquename", Path.GetFileNameWithoutExtension(page.File)), new XElement("ignorepreview", 0),
        new XElement("pagenumber", current_ + 1), new XElement("autocrop", page.AutoCrop ? 1 : 0),
        new XElement("enablenext", current_ < review_.Count - 1 ? 1 : 0), new XElement("enableprevious", current_ > 0 ? 1 : 0),
        new XElement("croprect", page.Crop.Length > 0 ? page.Crop : Rect(0, 0, size[0], size[1])),
        new XElement("rotation", page.Rotation.ToString(inv_)), new XElement("brightness", (int)page.Brightness),
        new XElement("contrast", (int)page.Contrast), new XElement("enablereset", edited ? 1 : 0),
        new XElement("disableautocrop", 0), new XElement("maxcropwidth", size[0].ToString(inv_)),
        new XElement("maxcropheight", size[1].ToString(inv_)));
      return info.ToString(SaveOptions.DisableFormatting);
    }

    /// Thumbnail list: one <Thumbnail id="page number" image="file" selected="true|false"/> per page.
    private string Thumbnails()
    {
      XElement list = new XElement("Thumbnails");
      for (int i = 0; i < review_.Count; i++)
      {
        list.Add(new XElement("Thumbnail", new XAttribute("id", i + 1), new XAttribute("image", review_[i].File),
          new XAttribute("selected", i == current_ ? "true" : "false")));
      }
      return list.ToString(SaveOptions.DisableFormatting);
    }

    private void CommitReviewImages(XElement settings)
    {
      string path = SavePages(review_, settings, "ReviewPage");
      if (path != null)
      {
        Raise("ReviewPage", presetType_.Equals("EMAIL") ? "EmailScan.End" : "FileSave.End", path);
      }
    }

    /// Save settings: stored by SetSaveSettings, else the Scans folder in the user's documents.
    private string GetSaveSettings()
    {
      XElement stored = LoadUser("state.xml", "State").Element("SaveSettings");
      if (stored != null)
      {
        return string.Concat(stored.Nodes());
      }
      string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create), "Scans");
      return new XElement("showFileSave", "False").ToString() + new XElement("directory", folder) + new XElement("filename", "scan");
    }

    /// Stores the save settings; "" (a cancelled save-location dialog) keeps them, and the next
    /// GetSaveSettings answers "".
    private void SetSaveSettings(string payload)
    {
      saveCancelled_ = (payload ?? "").Length == 0;
      if (saveCancelled_)
      {
        return;
      }
      XElement state = LoadUser("state.xml", "State");
      state.Elements("SaveSettings").Remove();
      state.Add(new XElement("SaveSettings", Fragment(payload).Nodes()));
      SaveUser("state.xml", state);
    }

    #endregion
  }
}
