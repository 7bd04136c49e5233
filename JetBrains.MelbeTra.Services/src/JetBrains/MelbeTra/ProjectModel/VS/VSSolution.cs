/*
 * Adapts a Visual Studio EnvDTE Solution to the SolutionBase project model. It keeps its own
 * project list: adding a VSProject also adds its DummyProject. Removal takes both out, marks the
 * project invalid and disposes it. Adding, removing and finding items go through the DTE solution,
 * and DTE items are mapped back to model items through the project manager. The file path and name
 * come from DTE's FullName and are re-read on access while an empty FullName has left them null.
 */
#region uses

using System;
using System.IO;
using System.Collections;
using EnvDTE;
using VSLangProj;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Impl;
using JetBrains.MelbeTra.Shell.VS;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;

#endregion

namespace JetBrains.MelbeTra.ProjectModel.VS
{
  internal class VSSolution : SolutionBase
  {
    #region Instance members

    VSProjectManager myProjectManager;
    /// <summary>
    /// Holds VSProjects, their DummyProjects and any other IProject added, in the order they were
    /// added.
    /// </summary>
    ArrayList myProjects = new ArrayList();
    Solution mySolution;

    string mySolutionFilePath;

    string myName;

    #region Constructor

    public VSSolution(VSProjectManager projectManager, Solution solution)
    {
      myProjectManager = projectManager;

      mySolution = solution;

      GetSolutionNameFromVS(solution);
    }

    /// <summary>
    /// Returns null instead of propagating any exception thrown while reading the DTE property.
    /// </summary>
    static object GetPropertyValue(Property property)
    {
      try
      {
        return property.Value;
      }
      catch (Exception ex)
      {
        return null;
      }
    }

    void GetSolutionNameFromVS(Solution solution)
    {
      string fullName = solution.FullName;
      // A null or empty FullName leaves both fields null, which makes SolutionFilePath and Name
      // try the read again on their next access.
      if (fullName != null && fullName != string.Empty)
      {
        mySolutionFilePath = fullName;
        myName = Path.GetFileNameWithoutExtension(fullName);
      }
      else
      {
        mySolutionFilePath = null;
        myName = null;
      }
    }

    #endregion
    
    internal void RemoveProjectFromSolution(VSProject project)
    {
      // The project and its dummy leave the list before the project's components are removed. The
      // project is then marked invalid and disposed, so it must not be used afterwards.
      myProjects.Remove(project);
      myProjects.Remove(project.DummyProject);
      RemoveProjectComponents(project);

      project.IsValid = false;
      project.Dispose();
    }

    internal void AddProjectToSolution(IProject project)
    {
      // Components are registered for the project itself; its dummy project, if any, is only added
      // to the list.
      myProjects.Add(project);
      AddProjectComponents(project);

      VSProject vsProject = project as VSProject;
      if (vsProject != null)
        myProjects.Add(vsProject.DummyProject);
    }

    public VSProject[] GetAllVSProjects()
    {
      // we're only asking for VSProject with out the dummy project
      ArrayList keys1 = new ArrayList();

      // List order is kept, so VSProjects come back in the order they were added.
      foreach (IProject project in myProjects)
      {
        if (project is VSProject)
          keys1.Add(project);
      }

      return (VSProject[])keys1.ToArray(typeof(VSProject));
    }

    public override IProject CreateProject(string name)
    {
      // Always null here; AddProject is the way to bring in an existing project file.
      return null;
    }

    public override void RemoveProject(IProject project)
    {
      // Removal goes through DTE only, so the project stays in this list until
      // RemoveProjectFromSolution is called. Arguments that are not a VSProject are ignored.
      VSProject vsProject = project as VSProject;
      if (vsProject != null)
      {
        mySolution.Remove(vsProject.VsProject);
      }
    }

    public override IProject GetProject(string name)
    {
      // The name match is exact and case-sensitive, and the first match in list order wins. That
      // match can be a dummy project, since GetAllProjects includes them.
      foreach (IProject project in GetAllProjects())
      {
        if (project.Name == name)
          return project;
      }

      return null;
    }
    #endregion

    #region Instances

    public override string SolutionFilePath
    {
      get
      {
        if (mySolutionFilePath == null)
          GetSolutionNameFromVS(mySolution);

        return mySolutionFilePath;
      }
    }

    public override IProject AddProject(string projectFilePath)
    {
      try
      {
        // Passing false to AddFromFile adds the project to the open solution instead of replacing
        // it. Any failure, including the cast of the mapped item, is swallowed and gives null.
        Project vsProject = mySolution.AddFromFile(projectFilePath, false);

        return (IProject)myProjectManager.GetProjectItemByVSProjectItemInternal(vsProject);
      }
      catch (Exception ex)
      {
        return null;
      }
    }

    internal ProjectItem FindDirectoryInProject(string directoryPath)
    {
      // Projects are asked in list order, and the first one that finds the directory wins.
      foreach (VSProject project in GetAllVSProjects())
      {
        ProjectItem projectItem = project.FindDirectoryInProject(directoryPath);

        if (projectItem != null)
          return projectItem;
      }
      return null;
    }

    internal ProjectItem FindVsProjectItem(string path)
    {
      ProjectItem projItem = null;
      try
      {
        // Any exception from the DTE lookup counts as not found, and the lookup then falls back to
        // searching directories in the projects.
        projItem = mySolution.FindProjectItem(path);
      } 
      catch
      {
      }

      if (projItem != null)
        return projItem;

      return FindDirectoryInProject(path);
    }

    public override IProjectItem FindProjectItem(string location)
    {
      try
      {
        ProjectItem projItem = null;

        // The inner catch turns a failed DTE lookup into null, so only failures while mapping the
        // item reach the outer handler and get logged. Unlike FindVsProjectItem, this method does
        // not search directories.
        try
        {
          projItem = mySolution.FindProjectItem(location);
        } catch
        {
        }

        if (projItem == null)
          return null;

        return myProjectManager.GetProjectItemByVSProjectItemInternal(projItem);
      }
      catch (Exception ex)
      {
        Logger.LogException(ex);
        return null;
      }
    }

    public override void Dispose()
    {
      // Base disposal runs first. Only VSProjects are then disposed, and clearing the list drops
      // dummy and other projects without disposing them.
      base.Dispose();
      foreach (VSProject vsProject in GetAllVSProjects())
        vsProject.Dispose();
      
      myProjects.Clear();
    }

    #region Properties
    public override string Name
    {
      get
      {
        if (myName == null)
          GetSolutionNameFromVS(mySolution);
          
        return myName;
      }
    }

    #endregion

    #region Methods

    public override IProject[] GetAllProjects()
    {
      return (IProject[])myProjects.ToArray(typeof(IProject));
    }

    public override IProject[] GetTopLevelProjects()
    {
      ArrayList keys1 = new ArrayList();

      foreach (IProject project in myProjects)
      {
        // A project counts as top level when it has no parent; dummy projects are included
        // whenever their GetParent returns null.
        if (project.GetParent() == null)
          keys1.Add(project);
      }

      return (IProject[])keys1.ToArray(typeof(IProject));
    }

    #endregion
    #endregion
  }
}
