namespace MiroRel.Logic.Core
{
	using System.Collections.Generic;
	using System.Drawing;
	using Microsoft.Office.Interop.Excel;
	using System;
	using System.Linq;
	using System.Net;
	using System.Reflection;
	using System.Threading.Tasks;
	using IMOpenAPI;
	using MiroRel.Util;
	using LanroVel.Inspector;
	using Properties;
	using PWInspector.Common.Models;

	/// <summary>
	/// Keeps worksheet pictures and the sheet's snapshot records in step; a picture is matched to
	/// its record by its name, which holds the snapshot id.
	/// </summary>
	public class SnapshotManager : ISnapshotUpdater, ISnapshotManager
	{
		/// <summary>
		/// Static lock, shared by every instance, so that saving to the shared temp file and adding
		/// the picture happen one at a time.
		/// </summary>
		private static object _object = new object();

		public IReportSheet ReportSheet { get; set; }

		public Polyworks.IPolyworksDataSource DataSource { get; set; }

		private string TempImage { get; set; }

		public SnapshotManager(IReportSheet reportSheet)
		{
			var config = new MiroRel.Util.Config();
			TempImage = config.SnapTmp;
			this.ReportSheet = reportSheet;
		}

		/// <summary>
		/// Creates a new snapshot on the worksheet
		/// </summary>
		public void InsertSnapshot(PWSnap tempPW, System.Drawing.Image image)
		{
			try
			{
				var pic = RenderNewPictureAdjustingSize(tempPW, image);
				LinkNewSnap(tempPW, pic);
			}
			catch (Exception ex)
			{
				Log.LogEntry(ex);
				throw;
			}
		}

		public async Task InsertDuplicatedSnapshot(PWSnap original, System.Drawing.Image image)
		{
			// This is the same object, not a copy, so setting SnapData below also changes the
			// caller's snapshot.
			var tempPW = original;
			if (original.SnapData == null)
			{
				original.SnapData = new SnapData();
			}

			// Keeps the stored position and size; unlike InsertSnapshot, it does not rescale to
			// 250.
			var pic = RenderNewPicture(original, image);
			LinkNewSnap(tempPW, pic);
			await Task.Delay(0);
		}

		public async Task Update(PWSnap localPWSnap)
		{
			try
			{
				// A snapshot with no picture on the sheet is skipped without any error.
				var returnObject = FindImageInSheet(localPWSnap.Id);
				if (returnObject == null)
				{
					return;
				}

				var imageExists = true;
				Image retImage = null;
				try
				{
					retImage = await GetImage(localPWSnap);
				}
				catch (RestException ex)
				{
					// Only a not-found response leads to the placeholder image; any other REST
					// error is passed up.
					if (ex.StatusCode == HttpStatusCode.NotFound)
					{
						imageExists = false;
					}
					else
					{
						throw ex;
					}
				}

				if (imageExists)
				{
					UpdateImage(localPWSnap, returnObject, retImage);
				}
				else
				{
					PlaceNotFoundImageInSnap(localPWSnap.Id, localPWSnap);
				}
			}
			catch (Exception ex)
			{
				Log.LogEntry(ex);
				throw ex;
			}
		}

		public void PlaceNotFoundImageInSnap(string snapId, PWSnap pwsnap)
		{
			// The placeholder goes into Source, which UpdateSnap then renders through
			// UpdateClonedSnap.
			pwsnap.Source = Resources.NoImageAvailable;
			UpdateSnap(snapId, pwsnap);
		}

		/// <summary>
		/// Updates the image of a given Snap, assuming it has already all requirements for sucessfully retrieving and replacing the image
		/// </summary>
		public void UpdateClonedSnap(PWSnap localPWSnap)
		{
			try
			{
				var localPic = FindImageInSheet(localPWSnap.Id);
				if (localPic != null)
				{
					// The lock is entered again inside RenderNewPicture; C# locks can be
					// re-entered on the same thread.
					lock (_object)
					{
						UpdateImage(localPWSnap, localPic, localPWSnap.Source);
					}
				}
			}
			catch (Exception ex)
			{
				Log.LogEntry(ex);
				throw ex;
			}
		}

		public async Task<Image> GetOnlyImage(PWSnap localPWSnap)
		{
			return await GetImage(localPWSnap);
		}

		/// <summary>
		/// Find a image in the sheet whose name contains the given id
		/// </summary>
		public Picture FindImageInSheet(string id)
		{
			try
			{
				return FindPicture(id);
			}
			catch (Exception ex)
			{
				Log.LogEntry(ex);
				throw ex;
			}
		}

		/// <summary>
		/// This method try to removie snaps from the list that not exists in the workbook.
		/// </summary>
		public void CleanErased()
		{
			var list = new List<PWSnap>();
			foreach (PWSnap snap in ReportSheet.ListSnap)
			{
				Picture pic = FindPicture(snap.Id);

				if (pic != null)
				{
					AddSnapData(snap, pic);
					list.Add(snap);
				}
			}

			ReportSheet.ListSnap = list;
		}

		/// <summary>
		/// We Delete all data saved in a Snap store in a sheet and we Update all store data of a sheet
		/// with the data of the snapshots in the sheet
		/// </summary>
		public void AssociateSnaps(List<PWSnap> listSnap)
		{
			var reportSheet = ReportSheet;
			try
			{
				var llist = new List<PWSnap>();
				var pictures =
						reportSheet.Worksheet.Pictures(Type.Missing) as Pictures;

				// When no record has an id yet, pictures are matched through the snapshot name
				// stored in their own names instead.
				var emptySnapsFlag = EmptySnapsId(listSnap);

				foreach (var item in pictures)
				{
					var pic = item as Picture;
					if (pic != null)
					{
						var pwsnap = AssociateSnap(
								pic, listSnap, emptySnapsFlag);
						if (pwsnap != null)
						{
							AddSnapData(pwsnap, pic);
							llist.Add(pwsnap);
						}
					}
				}

				//Asign all snaps in the sheet
				reportSheet.ListSnap = llist;
			}
			catch (Exception exception)
			{
				//Clean the snap listSnap
				reportSheet.ListSnap = new List<PWSnap>();
				Log.LogEntry("Error when associating snapshots", exception);
			}
		}

		public List<PWSnap> GetSnaps(DrawingObjects selection)
		{
			var reportSheet = ReportSheet;
			var llist = new List<PWSnap>();

			foreach (var item in selection)
			{
				if (item is Picture)
				{
					Picture pic = (Picture)item;

					var pwSnap = reportSheet.ListSnap.FirstOrDefault(
							e => e.Id == pic.Name);
					if (pwSnap != null)
					{
						AddSnapData(pwSnap, pic);
						llist.Add(pwSnap);
					}
				}
			}

			return llist;
		}

		public List<PWSnap> GetSnaps(Pictures selection)
		{
			var llist = new List<PWSnap>();

			foreach (var item in selection)
			{
				var pic = (Picture)item;
				var pwSnap =
						ReportSheet.ListSnap.FirstOrDefault(
								t => pic.Name == t.Id);
				if (pwSnap != null)
				{
					AddSnapData(pwSnap, pic);
					llist.Add(pwSnap);
				}
			}

			return llist;
		}

		public List<PWSnap> GetSnaps(Picture selection)
		{
			//Asociate Pictures with PWSnaps 
			var llist = new List<PWSnap>();

			var pwSnap = ReportSheet.ListSnap.FirstOrDefault(
					t => selection.Name == t.Id);
			if (pwSnap != null)
			{
				AddSnapData(pwSnap, selection);
				llist.Add(pwSnap);
			}

			return llist;
		}

		public void RemoveSnap(string id)
		{
			var pic = FindPicture(id);
			if (pic != null)
			{
				pic.Delete();
				// Runs only when the picture existed, so records whose picture was already gone
				// are not pruned here.
				CleanErased();
			}
		}

		public void UpdateSnapContext(string idSnap, Context ctx)
		{
			CleanErased();
			var pwsnap = ReportSheet.ListSnap.FirstOrDefault(e => e.Id == idSnap);
			if (pwsnap != null)
			{
				pwsnap.Context.Copy(ctx);
			}
		}

		public void UpdateSnap(string id, PWSnap snap)
		{
			var pic = FindPicture(id);
			if (pic == null)
			{
				return;
			}

			// The picture is renamed before the image is replaced, so the new picture gets its
			// name from the snapshot id.
			pic.Name = snap.RenamePicture(pic.Name);
			UpdateClonedSnap(snap);
			CleanErased();
		}


		public void AddSnapData(PWSnap snap, Picture pic)
		{
			// Snapshot data that already exists is updated in place, not replaced.
			var snapData = snap.SnapData ?? new SnapData();
			SetSnapData(snapData, pic);

			snap.SnapData = snapData;
		}

		private void SetSnapData(SnapData snapData, Picture pic)
		{
			snapData.Top = (float)pic.Top;
			snapData.Left = (float)pic.Left;
			snapData.Height = (float)pic.Height;
			snapData.Width = (float)pic.Width;
		}

		public SnapData GetSnapData(string snap)
		{
			var snapData = new SnapData();
			// Exact name match, unlike FindPicture; returns null when no picture has that name.
			foreach (var item in ReportSheet.Worksheet.Pictures(Type.Missing) as Pictures)
			{
				var pic = item as Picture;
				if (pic != null)
				{
					if (pic.Name == snap)
					{
						SetSnapData(snapData, pic);
						return snapData;
					}
				}
			}

			return null;

		}

		public void ChangeSnapId(PWSnap snap)
		{
			var pic = FindPicture(snap.Id);
			if (pic != null)
			{
				string newId = CreateSnapId(snap);
				pic.Name = newId;
				// The picture and the record get the same new id, so the two stay matched.
				snap.Id = newId;
			}
		}

		#region private implementation

		private Picture RenderNewPicture(PWSnap tempPW, Image img)
		{
			var config = new MiroRel.Util.Config();
			var tempFilePath = config.SnapTmp;

			if (tempPW.SnapData == null)
			{
				tempPW.SnapData = new SnapData();
			}

			lock (_object)
			{
				var top = (float)tempPW.SnapData.Top;
				var left = (float)tempPW.SnapData.Left;
				var width = (float)tempPW.SnapData.Width;
				var height = (float)tempPW.SnapData.Height;

				// Every render overwrites the same temp file, which is why the save and the add
				// are locked together. The file is written through System.IO, which maps the
				// backslash path on Mono (MONO_IOMAP); GDI+ writing it itself does not.
				using (var file = System.IO.File.Create(tempFilePath))
				{
					img.Save(file, System.Drawing.Imaging.ImageFormat.Png);
				}

				// The picture is inserted as an embedded copy, not a link, so the temp file can be
				// overwritten later.
				ReportSheet.Worksheet.Shapes.AddPicture(tempFilePath, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, left, top, width, height);
			}


			// Relies on the new picture being last in the sheet's Pictures collection; this runs
			// outside the lock.
			return GetLastPicture();
		}

		private Picture RenderNewPictureAdjustingSize(PWSnap tempPW, Image img)
		{
			if (tempPW.SnapData == null)
			{
				tempPW.SnapData = new SnapData();
			}

			tempPW.SnapData.Width = img.Width;
			tempPW.SnapData.Height = img.Height;
			ComputeAndSetSnapshotSize(tempPW);
			return RenderNewPicture(tempPW, img);
		}

		private void ComputeAndSetSnapshotSize(PWSnap snapshot)
		{
			if (snapshot.SnapData == null)
			{
				snapshot.SnapData = new SnapData(0, 0, 0, 0);
				return;
			}

			// The longer side is scaled to 250 and the aspect ratio is kept: 1000x500 gives a
			// factor of 0.25, so 250x125.
			var reference = snapshot.SnapData.Width;
			if (snapshot.SnapData.Height >= snapshot.SnapData.Width)
			{
				reference = snapshot.SnapData.Height;
			}

			// A 0x0 image makes the reference 0, which gives an infinite or NaN size.
			var percentage = 250 / reference;

			snapshot.SnapData.Width =  snapshot.SnapData.Width * percentage;
			snapshot.SnapData.Height = snapshot.SnapData.Height * percentage;
		}

		/// <summary>
		/// True for an empty list as well as when every id is null or empty.
		/// </summary>
		private bool EmptySnapsId(List<PWSnap> snaps)
		{
			foreach (var item in snaps)
			{
				if (!string.IsNullOrEmpty(item.Id))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		///  Tratar de asociarlo con el pwsnap que corresponde, si no lo consigue retorna un pwsnap temporal 
		/// </summary>
		private PWSnap AssociateSnap(Picture picture, List<PWSnap> snaps, bool emptySnaps)
		{
			PWSnap pwSnap = null;
			try
			{
				var picName = picture.Name;
				// Picture names look like PREFIX_snapshot_guid; the middle part is the snapshot
				// name set by CreateSnapId.
				var split = picture.Name.Split('_');

				if (split.Length < 2) return null;

				var tempName = split[1];

				if (!emptySnaps)
				{
					//Por medio del Id se recupera la imagen asociada al Snap, por eso no debe estar vacio, no va a encontrar nada
					pwSnap = snaps.FirstOrDefault(e => e.Id == picName);
					if (pwSnap != null)
					{
						pwSnap.Updater = this;
					}
				}
				//Si todos los Id de PWSnap son null => setear el valor correspondiente
				else
				{
					foreach (var item in snaps)
					{
						// The first record whose report-item or control-view snapshot matches the
						// name wins, and it takes this picture's name as its id.
						if (tempName == item.Context.ReportItemSnapshot)
						{

							item.Id = picName;
							item.RI = true;
							item.Updater = this;

							return item;
						}
						else if (tempName == item.Context.ControlViewSnapshot)
						{
							item.Id = picName;
							item.RI = false;
							item.Updater = this;
							return item;
						}
					}
				}
			}
			catch (Exception ex)
			{
				pwSnap = null;
				Log.LogEntry("Error when associating snapshots", ex);
			}
			return pwSnap;
		}

		/// <summary>
		/// We set the now snapshot name.
		/// </summary>
		/// <param name="tempPW">The context with additional info to the snapshot (motherPW)</param>
		/// <param name="pic">The snap img (snapId)</param>
		private void LinkSnap(PWSnap tempPW, Picture pic)
		{
			if (pic != null)
			{
				pic.Name = tempPW.Id;
			}
		}

		/// <summary>
		/// Gets the image per the PWSnap context.
		/// </summary>
		/// <param name="localPWSnap">The pw snap.</param>
		/// <returns>Image containing the resulting snapshot</returns>
		private async Task<Image> GetImage(PWSnap localPWSnap)
		{
			if (localPWSnap.RI)
			{
				var filter = MiroRel.Polyworks.QueryFilters.ByName(localPWSnap.Context.ReportItemSnapshotName);
				var reportItemSnapshots = await DataSource.GetReportItemSnapshots(localPWSnap.Context.Workspace, localPWSnap.Context.Project, localPWSnap.Context.Piece, filter);

				// When no report item matches the name, a dummy id is requested; this can come
				// back as a not-found error, which Update turns into the placeholder.
				var resultID = "NotFindableId";
				if (reportItemSnapshots.Count > 0)
				{
					resultID = reportItemSnapshots[0].Id;
				}

				return await DataSource.GetReportItemSnapshotImage(localPWSnap.Context.Workspace, localPWSnap.Context.Project, localPWSnap.Context.Piece, resultID);
			}
			else
			{
				return await DataSource.GetControlViewSnapshotImage(localPWSnap.Context.Workspace, localPWSnap.Context.Project, localPWSnap.Context.Piece, localPWSnap.Context.ControlView, localPWSnap.Context.ControlViewSnapshot);
			}
		}

		/// <summary>
		/// Updates the image.
		/// </summary>
		/// <param name="localPWSnap">The aplication snap manager data snap.</param>
		/// <param name="localPic">The worksheet picture.</param>
		/// <param name="img">The image.</param>
		private void UpdateImage(PWSnap localPWSnap, Picture localPic, Image img)
		{
			try
			{
				//Set the new size for the current sheet snapshot
				AddSnapData(localPWSnap, localPic);

				// Delete the snapshot with old source
				localPic.Delete();

				//create a new snapshot with new source
				var pic = RenderNewPicture(localPWSnap, img);
				LinkSnap(localPWSnap, pic);
			}
			catch (Exception ex)
			{
				Log.LogEntry(ex);
				throw ex;
			}
		}

		/// <summary>
		/// Create new GUID for the snap.
		/// </summary>
		/// <param name="tempPW">The temporary PW.</param>
		private string CreateSnapId(PWSnap tempPW)
		{
			var newID = "";
			var UID = Guid.NewGuid().ToString();
			if (tempPW.RI)
			{
				// The guid keeps the id unique when the same snapshot is placed more than once.
				newID = "PWSNAP_" + tempPW.Context.ReportItemSnapshot + "_" + UID;
			}
			else
			{
				newID = "PWSNAP_" + tempPW.Context.ControlViewSnapshot + "_" + UID;
			}
			return newID;
		}

		private Picture FindPicture(string name)
		{
			foreach (var item in ReportSheet.Worksheet.Pictures(Type.Missing) as Pictures)
			{
				var pic = item as Picture;
				if (pic != null)
				{
					if (pic.Name.Contains(name))
					{
						return pic;
					}
				}
			}
			return null;
		}

		private Picture GetLastPicture()
		{
			var pictures = ReportSheet.Worksheet.Pictures(System.Type.Missing) as Pictures;
			return pictures.Item(pictures.Count) as Picture;
		}

		/// <summary>
		/// Create and new Snap and save it in the list
		/// </summary>
		/// <param name="tempPW"></param>
		/// <param name="pic"></param>
		private void LinkNewSnap(PWSnap tempPW, Picture pic)
		{
			//Set name to picture an name in context
			var id = CreateSnapId(tempPW);

			var newContext = tempPW.Context.CreateCopy();
			// A fresh record with a copied context and copied size, so later edits to tempPW do
			// not affect it.
			var pwsnap = new PWSnap(id, newContext, tempPW.RI)
			{
				Updater = this
			};

			//set new data in PWSnap
			pwsnap.SnapData = tempPW.SnapData.Copy();

			//Add new PWSnap
			ReportSheet.ListSnap.Add(pwsnap);

			//Linkejar el picture con el mothre pw.
			LinkSnap(pwsnap, pic);
		}

		#endregion
	}
}
