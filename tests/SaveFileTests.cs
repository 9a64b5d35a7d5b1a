/*
 * Checks the game's save-file writer and reader directly against files in the persistent data
 * folder.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveFileTests : GameTest
{
    [Fact]
    public void A_value_written_is_read_back_and_a_shorter_one_truncates_the_file()
    {
        GameControllerScript.WriteFileNumber("/coinsCount.txt", 1234567);
        Assert.Equal(1234567, GameControllerScript.ReadFileNumber("/coinsCount.txt"));

        string path = Application.persistentDataPath + "/coinsCount.txt";
        // A longer file is written first, so the test can see the shorter write cut it down to
        // four bytes.
        File.WriteAllBytes(path, new byte[] { 9, 9, 9, 9, 9, 9, 9, 9, 9 });
        GameControllerScript.WriteFileNumber("/coinsCount.txt", 7);
        Assert.Equal(4, new FileInfo(path).Length);
        Assert.Equal(7, GameControllerScript.ReadFileNumber("/coinsCount.txt"));
    }

    [Fact]
    public void A_missing_file_reads_minus_one_and_an_older_save_reads_the_value_before_its_closing_byte()
    {
        // A file that does not exist reads as -1.
        Assert.Equal(-1, GameControllerScript.ReadFileNumber("/bestScore.txt"));

        File.WriteAllBytes(Application.persistentDataPath + "/bestScore.txt", new byte[] { 42, 0, 0, 0, 0xFF });
        Assert.Equal(42, GameControllerScript.ReadFileNumber("/bestScore.txt"));
    }
}
