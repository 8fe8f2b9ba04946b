/*
 * Exercises the premium material unit through its public statics and commands: the download gate,
 * a cancelled HTTP download against a local listener, unzipping into an item folder, sorting,
 * category id parsing and setting persistence. Each test builds its own data under a fresh folder
 * from TestHost.NewFolder, so the tests share no files.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Selnevel.VeinApp.Common.Defines;
using Selnevel.VeinApp.Common.Utilities;
using Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main;
using Selnevel.VeinApp.Helper.DBHelper;
using Xunit;

namespace VeinApp.Tests
{
    public class PremiumMaterialTests
    {
        [Fact]
        public void DownloadGateRefusesExpiredUsedUpAndPresentMaterial()
        {
            string expired = Path.Combine(TestHost.NewFolder(), "expired.mig");
            string usedUp = Path.Combine(TestHost.NewFolder(), "usedup.mig");
            string present = Path.Combine(TestHost.NewFolder(), "present.mig");
            foreach (string folder in new[] { expired, usedUp, present })
            {
                Directory.CreateDirectory(folder);
            }
            // The two refused registrations each differ from present's in one argument: expired
            // passes yesterday where present passes today, and usedUp passes 0 where present
            // passes 10. Each difference alone is expected to make the material unavailable.
            Assert.True(CasperHelper.RegisterPremiumObject(expired, 10, DateTime.MaxValue, DateTime.Today.AddDays(-1), DateTime.Now));
            Assert.True(CasperHelper.RegisterPremiumObject(usedUp, 0, DateTime.MaxValue, DateTime.Today, DateTime.Now));
            Assert.True(CasperHelper.RegisterPremiumObject(present, 10, DateTime.MaxValue, DateTime.Today, DateTime.Now));

            string unavailable = Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main.Properties.Resources.UnavailablePremiumMaterial;
            Assert.Equal(unavailable, BusinessProcess.CheckDownloadContents(expired));
            Assert.Equal(unavailable, BusinessProcess.CheckDownloadContents(usedUp));
            Assert.Equal(Selnevel.VeinApp.FuncUnit.PremiumMaterial.Main.Properties.Resources.AlreadyDownloaded, BusinessProcess.CheckDownloadContents(present));
            // A path that was never registered gets null, the only answer here that carries no
            // message.
            Assert.Null(BusinessProcess.CheckDownloadContents(Path.Combine(TestHost.NewFolder(), "new.mig")));
        }

        [Fact]
        public void CancelledDownloadIsReportedAsCancelled()
        {
            // FreePort binds port 0 so the system picks a free port, then releases it so the
            // listener can bind the same number.
            int port = FreePort();
            using (HttpListener server = new HttpListener())
            using (ManualResetEvent requested = new ManualResetEvent(false))
            using (ManualResetEvent release = new ManualResetEvent(false))
            {
                server.Prefixes.Add("http://127.0.0.1:" + port + "/");
                server.Start();
                // The handler keeps the request open until release is set, so the download is
                // still in progress when Cancel runs. Abort then drops the connection without a
                // response.
                server.BeginGetContext(result =>
                {
                    HttpListenerContext context = server.EndGetContext(result);
                    requested.Set();
                    release.WaitOne(10000);
                    context.Response.Abort();
                }, null);

                HttpDownloadCommand command = new HttpDownloadCommand(new Uri("http://127.0.0.1:" + port + "/item.zip"), 10000, 10000, 0);
                // executed starts as true, so the later False assertion shows that Execute itself
                // returned false.
                bool executed = true;
                Thread thread = new Thread(() => executed = command.Execute());
                thread.Start();
                Assert.True(requested.WaitOne(10000));
                command.Cancel();
                // The thread must end within 10 s while the server still holds the response,
                // because release is set only afterwards. Execute therefore has to return because
                // of Cancel, not because the connection closed.
                Assert.True(thread.Join(10000));
                release.Set();

                Assert.False(executed);
                Assert.Null(command.ResultMemoryStream);
                // Cancellation is reported through the result code as OperationCanceled, and no
                // stream is kept.
                Assert.Equal(VAResultCode.Result.OperationCanceled, VAResultCode.GetResult(command.ResultCode));
            }
        }

        [Fact]
        public void DownloadedZipIsUnpackedIntoTheItemFolder()
        {
            MemoryStream zip = new MemoryStream();
            // The third argument leaves zip open after the archive is disposed. Disposing the
            // archive writes its directory, so the stream is complete only after this block.
            using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            {
                using (StreamWriter writer = new StreamWriter(archive.CreateEntry("template/layout.txt").Open()))
                {
                    writer.Write("layout");
                }
            }
            // Only the parent folder exists. The test expects the entry's path to be kept below
            // itemFolder, so template/layout.txt ends up at itemFolder\template\layout.txt.
            string itemFolder = Path.Combine(TestHost.NewFolder(), "theme1.mig");

            using (CommandProcesser processer = new CommandProcesser())
            {
                UnzipCommand command = new UnzipCommand(zip, itemFolder);
                Assert.True(processer.Execute(command));
                Assert.True(VAResultCode.IsSuccess(command.ResultCode));
            }
            Assert.Equal("layout", File.ReadAllText(Path.Combine(itemFolder, "template", "layout.txt")));
        }

        [Fact]
        public void SortOrdersByEveryKeyAndReversesThemAll()
        {
            // The expected orders match sorting by CategoryId, then TypeId, then TemplateName: d
            // (0,9) comes first and c (1,1) next, then b and a tie on (1,2) and fall back to Alpha
            // before Beta.
            ThumbnailItemViewModel a = Item("Beta", 1, 2), b = Item("Alpha", 1, 2), c = Item("Gamma", 1, 1), d = Item("Delta", 0, 9);
            ThumbnailItemViewModel[] items = { a, b, c, d };

            Assert.Equal(new[] { d, c, b, a }, BusinessProcess.Sort(SortKind.WorkshopName, SortDirection.Ascending, items).ToArray());
            // Descending reverses the whole order, ties included.
            Assert.Equal(new[] { a, b, c, d }, BusinessProcess.Sort(SortKind.WorkshopName, SortDirection.Descending, items).ToArray());
            // Template sorts by TemplateName alone: Alpha, Beta, Delta, Gamma.
            Assert.Equal(new[] { b, a, d, c }, BusinessProcess.Sort(SortKind.Template, SortDirection.Ascending, items).ToArray());
        }

        [Fact]
        public void CategoryIdSplitsIntoItsThreeNumbers()
        {
            // The id must read c, t, d in that order. A part that is not a number becomes 0, while
            // a wrong order or a missing d gives null.
            Assert.Equal(new[] { 12, 3, 45 }, InternalProvider.GetCategoryIdList("c12t3d45"));
            Assert.Equal(new[] { 1, 0, 3 }, InternalProvider.GetCategoryIdList("c1txd3"));
            Assert.Null(InternalProvider.GetCategoryIdList("t1c2d3"));
            Assert.Null(InternalProvider.GetCategoryIdList("c1t2"));
        }

        [Fact]
        public void SettingsSurviveSaveAndReadAndBadValuesFallBack()
        {
            PremiumMaterialSetting setting = new PremiumMaterialSetting { SortKind = SortKind.Template, SortDirection = SortDirection.Descending, SliderValue = 37.5, IsNotShowDialogNextTime = true };
            MemoryStream stream = new MemoryStream();
            Assert.True(XmlUtilities.Serialize(stream, setting));
            PremiumMaterialSetting read = XmlUtilities.Deserialize<PremiumMaterialSetting>(stream);
            Assert.Equal(SortKind.Template, read.SortKind);
            Assert.Equal(SortDirection.Descending, read.SortDirection);
            Assert.Equal(37.5, read.SliderValue);
            Assert.True(read.IsNotShowDialogNextTime);

            // Each value in this XML is unparsable or out of range, so each property falls back:
            // false, WorkshopName and 0.
            string broken = "<PremiumMaterialSetting><notshow_dialog>yes</notshow_dialog><sortkind>9</sortkind><slidervalue>x</slidervalue></PremiumMaterialSetting>";
            read = XmlUtilities.Deserialize<PremiumMaterialSetting>(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(broken)));
            Assert.False(read.IsNotShowDialogNextTime);
            Assert.Equal(SortKind.WorkshopName, read.SortKind);
            Assert.Equal(0, read.SliderValue);
        }

        private static ThumbnailItemViewModel Item(string template, int category, int type)
        {
            // Only the three sort keys are set, and null is passed to the constructor.
            return new ThumbnailItemViewModel(null) { TemplateName = template, CategoryId = category, TypeId = type };
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
