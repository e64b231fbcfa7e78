/*
 * Declares observer and subject interfaces: subjects register an observer with a uint n, and
 * observers receive an int factor.
 */
namespace CalibrationClassLibrary
{
    #region インターフェースクラス

    public interface iLibraryObserver
    {
        void notify(int factor, uint n);
    }

    interface iLibrarySubject
    {
        void setObserver(iLibraryObserver observer, uint n);
        void clearObserver();
        void notifyObserver(int factor);
    }

    #endregion

}
