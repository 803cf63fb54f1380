namespace ELREVIA.InstallerIntegration
{
    /// <summary>What installing an add-on does to this installation.</summary>
    public enum AddOnAction
    {
        /// <summary>Not installed in any version: installed new.</summary>
        NONE,
        /// <summary>Installed, but a newer version of it is installed too and shadows it.</summary>
        SUPERCEEDED,
        /// <summary>Only a newer version is installed: going back to this one removes that (downgrade).</summary>
        REMOVED,
        /// <summary>An older version is installed: updated.</summary>
        UPDATED,
        /// <summary>Installed in this version already.</summary>
        MIGRATED,
        /// <summary>Installed where it is not there yet.</summary>
        InstallIfNecessary,
        /// <summary>Left out of the installation.</summary>
        SkipPackage
    }
}
