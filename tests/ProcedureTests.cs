/*
 * Runs the procedure aprcpruebaenviocorreofijo against a mail server process started from the
 * stubs folder, then checks what the procedure printed and the .eml files the server left in the
 * mailbox folder. Each test goes through Run, which clears the mailbox, starts the server with the
 * sender address and a password, waits for port 465, and captures console output in a shared
 * StringWriter.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using GeneXus.Application;
using GeneXus.Programs;
using MimeKit;
using Xunit;

public class ProcedureTests
{
	static string stubs = Path.GetFullPath( "../../../../stubs", AppContext.BaseDirectory );
	static string mailbox = stubs + "/mailbox";
	StringWriter output = new StringWriter();

	string Run( string password, Action action )
	{
		if ( Directory.Exists( mailbox ) )
		{
			Directory.Delete( mailbox, true );
		}
		Process server = Process.Start( stubs + "/mailserver", new[] { "sender@mail.example", password } );
		try
		{
			// Fails the test if nothing accepts a connection on port 465 within 20 seconds, so the
			// action never runs before the server is listening.
			Assert.True( SpinWait.SpinUntil( Accepts, 20000 ) );
			Console.SetOut( output );
			action();
		}
		finally
		{
			// Kill(true) also ends the server's child processes, and WaitForExit blocks until the
			// server is gone, so the next test can start its own.
			server.Kill( true );
			server.WaitForExit();
		}
		return output.ToString();
	}

	static bool Accepts( )
	{
		try
		{
			new TcpClient( "127.0.0.1", 465 ).Dispose();
			return true;
		}
		catch ( SocketException )
		{
			return false;
		}
	}

	static void AssertOneMessageSent( )
	{
		MimeMessage message = MimeMessage.Load( Assert.Single( Directory.GetFiles( mailbox, "*.eml" ) ) );
		Assert.Equal( "recipient@mail.example", Assert.Single( message.To.Mailboxes ).Address );
		Assert.Equal( "\"Nombre Empresa\" <sender@mail.example>", message.From.ToString() );
		Assert.Equal( "Asunto Prueba", message.Subject );
		Assert.Equal( "HTML Prueba", message.HtmlBody.Trim() );
	}

	[Fact]
	public void MainSendsTheMessage( )
	{
		Assert.Equal( "Mensaje enviado con Exito", Run( "<SMTP_PASSWORD>", aprcpruebaenviocorreofijo.Main ).Trim() );
		AssertOneMessageSent();
	}

	[Fact]
	public void SubmitSendsTheMessageInTheBackground( )
	{
		Run( "<SMTP_PASSWORD>", ( ) =>
		{
			new aprcpruebaenviocorreofijo( new GxContext( ) ).executeSubmit();
			// The send runs in the background, so the test polls the captured output for up to 20
			// seconds before Run kills the server.
			Assert.True( SpinWait.SpinUntil( ( ) => output.ToString().Contains( "Mensaje enviado con Exito" ), 20000 ) );
		});
		AssertOneMessageSent();
	}

	[Fact]
	public void RefusedLoginReportsLoginAndSendErrors( )
	{
		// Any password other than the one the server was started with makes login fail, so exactly
		// two lines are expected, both starting with "Error: ", and the mailbox must stay empty.
		string[] lines = Run( "other", aprcpruebaenviocorreofijo.Main ).Trim().Split( '\n' );
		Assert.Equal( 2, lines.Length );
		Assert.All( lines, line => Assert.StartsWith( "Error: ", line ) );
		Assert.Empty( Directory.GetFiles( mailbox ) );
	}
}
