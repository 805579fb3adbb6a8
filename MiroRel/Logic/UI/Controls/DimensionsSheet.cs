/*
 * Defines two parallel column sets for a dimensions table, each holding nineteen ColumnModel
 * entries that pair a fixed Id with a display name read from the language resources. Each class's
 * constructor fills every property, and its static CreateColumns builds a fresh instance and
 * returns the models as a list in one fixed order. The two classes share all Ids and that order,
 * differ only in the language string chosen for seven names, and both leave CustomProps without a
 * name. Code that matches columns across the two lists should rely on the Id, not the name.
 */
using MiroRel.Logic.Core;
using MiroRel.Logic.Core.UDF;
using MiroRel.Logic.UI.TaskPane;
using MiroRel.Resources.Language;
using System.Collections.Generic;


namespace MiroRel.Logic.UI.Controls {
  /// <summary>
  /// Column set built from the RL0285-style language strings. Its Ids match those in
  /// DimensionsHeaders and only some display names differ.
  /// </summary>
  public class DimensionsSentences {
    /// <summary>
    /// The setters are public, yet CreateColumns reads these properties straight after
    /// construction, so only the constructor's models reach its list.
    /// </summary>
    public ColumnModel CharNo { get; set; }
    public ColumnModel CharName { get; set; }
    public ColumnModel ObjectName { get; set; }
    public ColumnModel Control { get; set; }
    public ColumnModel Nom { get; set; }
    public ColumnModel Meas { get; set; }
    public ColumnModel Deviation { get; set; }
    public ColumnModel Test { get; set; }
    public ColumnModel TolUp { get; set; }
    public ColumnModel TolUpWarn { get; set; }
    public ColumnModel TolLoWarn { get; set; }
    public ColumnModel TolLo { get; set; }
    public ColumnModel PercentTol { get; set; }
    public ColumnModel OutTol { get; set; }
    public ColumnModel DimCSys { get; set; }
    public ColumnModel DimDataAlign { get; set; }
    public ColumnModel CustomProps { get; set; }
    public ColumnModel Note { get; set; }
    public ColumnModel MeasDateAndTime { get; set; }

    public DimensionsSentences() {
      // Ids must stay in step with DimensionsHeaders; only Name is localized, and the two classes
      // use different strings for several columns.
      CharNo = new ColumnModel() { Id = "CharNo", Name = language.RL0285 };
      CharName = new ColumnModel() { Id = "CharName", Name = language.RL0286 };
      ObjectName = new ColumnModel() { Id = "ObjectName", Name = language.RL0287 };
      // From Control through Note the strings match DimensionsHeaders, except for OutTol, DimCSys
      // and DimDataAlign.
      Control = new ColumnModel() { Id = "Control", Name = language.RL0184 };
      Nom = new ColumnModel() { Id = "Nom", Name = language.RL0175 };
      Meas = new ColumnModel() { Id = "Meas", Name = language.RL0176 };
      // The Id is Dev.Value rather than the property name, so lookups by Id must use that string;
      // the four Tol columns likewise carry dotted Ids.
      Deviation = new ColumnModel() { Id = "Dev.Value", Name = language.RL0178 };
      Test = new ColumnModel() { Id = "Test", Name = language.RL0181 };
      TolUp = new ColumnModel() { Id = "Tol.Up", Name = language.RL0185 };
      TolUpWarn = new ColumnModel() { Id = "Tol.UpWarn", Name = language.RL0186 };
      TolLoWarn = new ColumnModel() { Id = "Tol.LoWarn", Name = language.RL0187 };
      TolLo = new ColumnModel() { Id = "Tol.Lo", Name = language.RL0188 };
      PercentTol = new ColumnModel() { Id = "PercentTol", Name = language.RL0179 };
      // OutTol, DimCSys, DimDataAlign and MeasDateAndTime are the later columns whose names differ
      // from the header set.
      OutTol = new ColumnModel() { Id = "OutTol", Name = language.RL0288 };
      DimCSys = new ColumnModel() { Id = "DimCSys", Name = language.RL0289 };
      DimDataAlign = new ColumnModel() { Id = "DimDataAlign", Name = language.RL0290 };
      // No Name is set, so this column's display name is left to whatever reads it.
      CustomProps = new ColumnModel() { Id = "CustomProperties" };
      Note = new ColumnModel() { Id = "Note", Name = language.RL0183 };
      MeasDateAndTime = new ColumnModel() { Id = "MeasDateAndTime", Name = language.RL0272 };
    }

    /// <summary>
    /// Returns the columns in display order. A new instance is built on each call, so callers can
    /// change the models freely.
    /// </summary>
    public static List<ColumnModel> CreateColumns() {
      // The language strings are read while this instance is built, so names follow the resources
      // as they are at call time, and a list built earlier keeps the names it got then.
      DimensionsSentences dimensions = new DimensionsSentences();
      return new List<ColumnModel>() {
                dimensions.CharNo,
                dimensions.CharName,
                dimensions.ObjectName,
                dimensions.Control,
                dimensions.Nom,
                dimensions.Meas,
                dimensions.Deviation,
                dimensions.Test,
                dimensions.TolUp,
                dimensions.TolUpWarn,
                dimensions.TolLoWarn,
                dimensions.TolLo,
                dimensions.PercentTol,
                dimensions.OutTol,
                dimensions.DimCSys,
                dimensions.DimDataAlign,
                dimensions.CustomProps,
                dimensions.Note,
                dimensions.MeasDateAndTime
            };
    }
  }

  /// <summary>
  /// Header variant of the column set: same Ids and order as DimensionsSentences, with a different
  /// language string for some names.
  /// </summary>
  public class DimensionsHeaders {
    /// <summary>
    /// Each instance creates its own models, so two instances never share a ColumnModel and
    /// changing one list leaves another untouched.
    /// </summary>
    public ColumnModel CharNo { get; set; }
    public ColumnModel CharName { get; set; }
    public ColumnModel ObjectName { get; set; }
    public ColumnModel Control { get; set; }
    public ColumnModel Nom { get; set; }
    public ColumnModel Meas { get; set; }
    public ColumnModel Deviation { get; set; }
    public ColumnModel Test { get; set; }
    public ColumnModel TolUp { get; set; }
    public ColumnModel TolUpWarn { get; set; }
    public ColumnModel TolLoWarn { get; set; }
    public ColumnModel TolLo { get; set; }
    public ColumnModel PercentTol { get; set; }
    public ColumnModel OutTol { get; set; }
    public ColumnModel DimCSys { get; set; }
    public ColumnModel DimDataAlign { get; set; }
    public ColumnModel CustomProps { get; set; }
    public ColumnModel Note { get; set; }
    public ColumnModel MeasDateAndTime { get; set; }

    public DimensionsHeaders() {
      // CharNo, CharName and ObjectName take different strings here than in DimensionsSentences,
      // while their Ids stay the same.
      CharNo = new ColumnModel() { Id = "CharNo", Name = language.RL0171 };
      CharName = new ColumnModel() { Id = "CharName", Name = language.RL0172 };
      ObjectName = new ColumnModel() { Id = "ObjectName", Name = language.RL0189 };
      Control = new ColumnModel() { Id = "Control", Name = language.RL0184 };
      Nom = new ColumnModel() { Id = "Nom", Name = language.RL0175 };
      Meas = new ColumnModel() { Id = "Meas", Name = language.RL0176 };
      Deviation = new ColumnModel() { Id = "Dev.Value", Name = language.RL0178 };
      Test = new ColumnModel() { Id = "Test", Name = language.RL0181 };
      TolUp = new ColumnModel() { Id = "Tol.Up", Name = language.RL0185 };
      TolUpWarn = new ColumnModel() { Id = "Tol.UpWarn", Name = language.RL0186 };
      TolLoWarn = new ColumnModel() { Id = "Tol.LoWarn", Name = language.RL0187 };
      TolLo = new ColumnModel() { Id = "Tol.Lo", Name = language.RL0188 };
      PercentTol = new ColumnModel() { Id = "PercentTol", Name = language.RL0179 };
      // OutTol, DimCSys and DimDataAlign also use their own strings in this set; the Ids are
      // unchanged.
      OutTol = new ColumnModel() { Id = "OutTol", Name = language.RL0180 };
      DimCSys = new ColumnModel() { Id = "DimCSys", Name = language.RL0173 };
      DimDataAlign = new ColumnModel() { Id = "DimDataAlign", Name = language.RL0174 };
      // As in DimensionsSentences, only the Id is set, and it is CustomProperties rather than the
      // property name CustomProps.
      CustomProps = new ColumnModel() { Id = "CustomProperties" };
      Note = new ColumnModel() { Id = "Note", Name = language.RL0183 };
      // MeasDateAndTime uses a different string here than in the sentence set, making it the
      // seventh name that differs.
      MeasDateAndTime = new ColumnModel() { Id = "MeasDateAndTime", Name = language.RL0182 };
    }

    /// <summary>
    /// Column order must match DimensionsSentences.CreateColumns so that columns with the same Id
    /// line up.
    /// </summary>
    public static List<ColumnModel> CreateColumns() {
      // Adding or moving a column means doing the same in both classes and both lists at the same
      // position; otherwise entries at the same index carry different Ids.
      DimensionsHeaders dimensions = new DimensionsHeaders();
      return new List<ColumnModel>() {
                dimensions.CharNo,
                dimensions.CharName,
                dimensions.ObjectName,
                dimensions.Control,
                dimensions.Nom,
                dimensions.Meas,
                dimensions.Deviation,
                dimensions.Test,
                dimensions.TolUp,
                dimensions.TolUpWarn,
                dimensions.TolLoWarn,
                dimensions.TolLo,
                dimensions.PercentTol,
                dimensions.OutTol,
                dimensions.DimCSys,
                dimensions.DimDataAlign,
                dimensions.CustomProps,
                dimensions.Note,
                dimensions.MeasDateAndTime
            };
    }
  }
}
