/*
 * Checks that input reaches the wheels during a running race: keys, tilt, the on-screen button,
 * the handbrake and the reset for the player, path following for a bot, and the skid sound on
 * grass. Segura holds a key for exactly one frame, adding it to Input.teclas, running Quadro and
 * removing it again, so no key carries over into the next step. Expected torques and steer angles
 * are read from the WheelCar colliders after that frame.
 */
using System;
using UnityEngine;
using Xunit;

public class DirecaoTests
{
	private static WheelCar Rodas() { return RedeTests.Carro().GetComponent<WheelCar>(); }

	private static void Segura(Cena cena, KeyCode tecla)
	{
		Input.teclas.Add(tecla);
		cena.Quadro();
		Input.teclas.Remove(tecla);
	}

	[Fact]
	public void EntradaDoJogadorChegaAsRodas()
	{
		Cena cena = CorridaTests.CorridaValendo();
		GameObject carro = RedeTests.Carro();
		Rigidbody corpo = carro.GetComponent<Rigidbody>();
		WheelCar rodas = Rodas();

		Segura(cena, KeyCode.UpArrow);
		// The first throttle frame leaves the body no longer kinematic.
		Assert.False(corpo.isKinematic);
		Assert.Equal(100f, rodas.rearWheel1.motorTorque);
		Assert.Equal(100f, rodas.rearWheel2.motorTorque);
		// Down while moving forward at 16 along z gives 50 of brake and no drive; at rest the same
		// key gives -70 of drive, which is reverse.
		corpo.velocity = new Vector3(0, 0, 16);
		Segura(cena, KeyCode.DownArrow);
		Assert.Equal(50f, rodas.rearWheel1.brakeTorque);
		Assert.Equal(0f, rodas.rearWheel1.motorTorque);
		corpo.velocity = new Vector3(0, 0, 0);
		Segura(cena, KeyCode.DownArrow);
		Assert.Equal(-70f, rodas.rearWheel1.motorTorque);
		Segura(cena, KeyCode.UpArrow);
		Assert.Equal(100f, rodas.rearWheel1.motorTorque);

		Segura(cena, KeyCode.LeftArrow);
		Assert.Equal(-20f, rodas.frontWheel1.steerAngle);
		Assert.Equal(-20f, rodas.frontWheel2.steerAngle);
		PlayerPrefs.SetString("rotacao_eixo", "y");
		// With axis y chosen, a tilt of 0.3 on y gives a steer of 12 (checked to three decimals),
		// and rotacao_inverter flips it to -12.
		Input.acceleration = new Vector3(0.9f, 0.3f, 0);
		cena.Quadro();
		Assert.Equal(12f, rodas.frontWheel1.steerAngle, 3);
		PlayerPrefs.SetInt("rotacao_inverter", 1);
		cena.Quadro();
		Assert.Equal(-12f, rodas.frontWheel1.steerAngle, 3);
		Input.acceleration = new Vector3(0, 0, 0);
		PlayerPrefs.SetInt("rotacao_inverter", 0);

		// o botão ^ do ecrã, à direita
		GUI.ponteiro = new Vector3(Screen.width * 0.9f, Screen.height * 0.5f, 0);
		cena.Quadro();
		cena.Quadro();
		Assert.Equal(100f, rodas.rearWheel1.motorTorque);
		GUI.ponteiro = null;

		Segura(cena, KeyCode.Space);
		Assert.Equal(500f, rodas.rearWheel1.brakeTorque);

		// Upside down at 180 about z, the car is unchanged in the frame where R is held, and the
		// next frame sets z back to 0.
		carro.transform.Rotate(Vector3.forward, 180);
		Segura(cena, KeyCode.R);
		Assert.Equal(180f, carro.transform.eulerAngles.z);
		cena.Quadro();
		Assert.Equal(0f, carro.transform.eulerAngles.z);

		// o velocímetro e as câmaras seguem o carro
		corpo.velocity = new Vector3(0, 0, 16);
		cena.Quadro();
		Transform velocimetro = Camera.main.transform.Find("velocimetro");
		Assert.Equal("060", velocimetro.Find("vel").GetComponent<TextMesh>().text);
		Assert.Equal("vel/vel04", velocimetro.GetComponent<MeshRenderer>().material.name);
		Vector3 antes = Camera.main.transform.position;
		carro.transform.position = carro.transform.position + new Vector3(100, 0, 0);
		cena.Quadro();
		Assert.True(Camera.main.transform.position.x > antes.x);
	}

	[Fact]
	public void BotViraParaOProximoPontoESegueASuaVelocidade()
	{
		Cena cena = CorridaTests.CorridaValendo();
		GameObject carro = RedeTests.Carro();
		carro.GetComponent<MoveCar>().isBot = true;
		WheelCar rodas = Rodas();
		int velocidade = Pista.CaminhoPista[0].Velocidade;

		// A yaw 45 degrees left of iniDir steers +20 with full throttle; 45 degrees right steers
		// -20.
		Util.setEulerAngleY(carro.transform, Pista.iniDir - 45);
		cena.Quadro();
		Assert.Equal(20f, rodas.frontWheel1.steerAngle);
		Assert.Equal(100f, rodas.rearWheel1.motorTorque);
		Util.setEulerAngleY(carro.transform, Pista.iniDir + 45);
		cena.Quadro();
		Assert.Equal(-20f, rodas.frontWheel1.steerAngle);

		// velocidade em unidades do MoveCar: m/s * 300 / 80
		carro.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, velocidade * 80f / 300f + 1);
		cena.Quadro();
		Assert.Equal(0f, rodas.rearWheel1.motorTorque);
		carro.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, velocidade * 80f / 300f - 1);
		cena.Quadro();
		Assert.Equal(100f, rodas.rearWheel1.motorTorque);
	}

	[Fact]
	public void NaGramaComOCarroAndandoTocaADerrapagem()
	{
		Cena cena = new Cena("host");
		GameObject carro = RedeTests.Carro();
		AudioSource derrapa = carro.GetComponent<MoveCar>().derrapaSom;
		Collider grama = Cena.Novo("grama", null, typeof(Collider)).GetComponent<Collider>();
		// Grass is the collider whose material is named s_grama (Instance); the asphalt collider
		// keeps its default material.
		grama.material.name = "s_grama (Instance)";
		Collider asfalto = Cena.Novo("asfalto", null, typeof(Collider)).GetComponent<Collider>();

		// A single wheel, frontWheel2, on grass is enough: there is no sound while still, sound
		// once moving at 5 on x, and silence again back on asphalt.
		Rodas().frontWheel2.chao = grama;
		cena.Quadro();
		Assert.False(derrapa.isPlaying);
		carro.GetComponent<Rigidbody>().velocity = new Vector3(5, 0, 0);
		cena.Quadro();
		Assert.True(derrapa.isPlaying);
		Rodas().frontWheel2.chao = asfalto;
		cena.Quadro();
		Assert.False(derrapa.isPlaying);
	}
}
