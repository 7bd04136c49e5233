using System;

namespace MelbeTra.IntegrationTests
{
	/// <summary>
	/// Атрибут для маркировки тестируемого класса.
	/// </summary>
	public class IntegrationTestFixtureAttribute : Attribute
	{
		public IntegrationTestFixtureAttribute()
		{
		}
	}


	/// <summary>
	/// Атрибут для маркировки метода тестирования.
	/// </summary>
	public class IntegrationTestCaseAttribute : Attribute
	{
		public IntegrationTestCaseAttribute()
		{
		}
	}



	/// <summary>
	/// ИСКЛЮЧЕНИЕ, ВЫБРАСЫВАЕМОЕ ПРИ НЕОЖИДАННОМ СОБЫТИИ ДЛЯ ОКНА В ПРОЦЕССЕ ВЫПОЛНЕНИЯ ИНТЕГРАЦИОННЫХ ТЕСТОВ
	/// </summary>
	public class UnexpectedWindowEventException : ApplicationException 
	{
		/// <summary>
		/// Thrown during integration tests when a window raises an event the test did not expect.
		/// It derives from ApplicationException and carries only a message.
		/// </summary>
		public UnexpectedWindowEventException(string message) : base(message)
		{
			
		}
	};

}
